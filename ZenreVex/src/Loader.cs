/*
 * Runs the application's startup sequence and reports progress through the observer. LoadAsync
 * enables logging, checks for administrator rights, runs an update step, prepares the database and
 * updates its schema, then initializes the main module. It then connects to the server through one
 * encrypted sender, checks the client version and fetches license, trial and PokerMaster data,
 * which fill the providers and telemetry before the live module starts. It returns false when
 * startup must stop. ComponentLoad is a synchronous path that starts the bundled PostgreSQL server
 * if needed and initializes modules without contacting the server.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows;
using ClientServerCommon;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Common.Providers;
using ZenreVex.Database;
using ZenreVex.Live;
using ZenreVex.Model;
using ZenreVex.PokerMaster;
using ZenreVex.Properties;
using ZenreVex.Telemetry;

namespace ZenreVex
{
	/// <summary>
	///     Makes all initialization stuff.
	/// </summary>
	public class Loader
	{
		/// <summary>
		/// Started by LoadAsync; the shown code only starts it and never reads it.
		/// </summary>
		public static Stopwatch LoadingClock;

		/// <summary>
		///     Does all initialization stuff: loads modules, invokes crucial methods.
		/// </summary>
		public static async Task<bool> LoadAsync( ILoadStatusObserver observer )
		{
			LoadingClock = Stopwatch.StartNew();

			LogSessions.Enable();
			LogSessions.OnStart();

			// A non-administrator run stops before any database work, asking for shutdown and
			// returning false.
			if( !WindowsRolesHelper.IsAdministrator() )
			{
				MessageBox.Show( "Please, start application from Administrator. (Right click on calsalia's icon -> Run as Administrator)" );
				Telemetric.Main.TrackEvent( TeleEvents.RunNotFromAdmin );
				ApplicationHelper.ShutDown();
				return false;
			}

			UpdateFirstRunner.Run( new Update3_1_17() );

			observer.OnStatusChanged( "Connecting to database..." );
			LogSessions.Config.LogString( "ConfigDbServer", JsonHelper.Serialize( ConfigDbServer.I ) );
			LogSessions.Config.LogString( "ConfigGameTypes", JsonHelper.Serialize( ConfigGameTypes.I ) );

			await DatabaseLoader.LoadAsync( observer );

			// Dropping and creating the database happen only for the bundled setup; a custom
			// server's database is left as it is.
			if( ConfigDbServer.I.IsUsingCustomServer == false )
			{
				// The check runs on a worker thread. True means the database exists but is not
				// built, so it is dropped and the next call creates it again from scratch.
				if( await Task.Factory.StartNew( CheckDatabaseNeedToRecreate ) )
					PgDatabaseHelper.DropDatabase( ConfigDbServer.I.ServerConnection, ConfigDbServer.I.DatabaseName );

				await DatabaseLoader.CreateDatabaseIfNotExists( ConfigDbServer.I.DatabaseName,
					ConfigDbServer.I.ServerConnection, observer );
			}

			// Assigned before the schema update and the later database calls in this method.
			ConnectionProvider.IConnectionProvider = ConfigDbServer.I;
			await Task.Factory.StartNew( DatabaseService.UpdateDatabase );

			var version = PgDatabaseHelper.GetVersion();
			LogSessions.Database.LogString( "PostgreSQL version", version );
			Telemetric.SetContextProperty( TeleProperties.PgVersion, version );

			observer.OnStatusChanged( "Loading application..." );

			await Task.Factory.StartNew( () => new ZenreVexModule().Initialize( null ) );
			ZenreVexModule.OverrideMetadata();

			// Reports a lost connection first, so the observer shows a disconnected state until
			// the key request completes and OnReconnected is called.
			observer.OnConnectionLost();

			// This one sender does the key exchange and every following request, and its Decryptor
			// is later handed to LicenseProvider.
			var sender = Workflow.Get<EncryptedMessageSender>();
			Workflow.RegisterInstance( sender );
			await sender.RequestKeyUntilConnectedAsync( observer );
			observer.OnReconnected();
			LogSessions.Main.LogMessage( "Connected to server" );

			var versionInfo = await sender.RequestUntilConnectedAsync( new VersionInfoRequest
			{
				CurrentClientVersion = VersionProvider.VersionString.ToString()
			}, observer );

			// For an unsupported version the status stays visible for three seconds, then startup
			// stops.
			if( versionInfo.IsUnsupported )
			{
				observer.OnStatusChanged( MainWindow.UnsupportedVersion );
				await Task.Delay( 3000 );
				return false;
			}

			// A required update is applied only when the server's current version differs from
			// this client's; after the download, startup returns false.
			if( versionInfo.IsRequired && versionInfo.CurrentVersion != VersionProvider.VersionString.ToString() )
			{
				observer.OnStatusChanged( MainWindow.DownloadingRequiredUpdate );
				await UpdateHelper.DownloadAndUpdate( new DownloadProgressObserver() );
				return false;
			}

			VersionProvider.VersionInfo = versionInfo;
			ExternalUrlProvider.ReadLinksFromVersionInfo( versionInfo );

			// With a serial key the license path runs, otherwise the trial path. Both set
			// LicenseProvider.Decryptor from the sender.
			if( SerialKeyProvider.SerialKey != null )
			{
				Telemetric.SetContextProperty( TeleProperties.HasSerialKey, true );

				LicenseProvider.LicenseInfoAnswer = await sender.RequestUntilConnectedAsync( new LicenseInfoRequest(), observer );
				LicenseProvider.Decryptor = sender.Decryptor;

				// Both branches track a positive day count. If active, it is DateEnds minus now.
				// If expired, it is now minus DateEnds, so a subscription that ended 5 days ago
				// reports 5.
				if( LicenseProvider.LicenseInfoAnswer.SubscriptionInfo( LicenseProvider.Decryptor ).IsActive )
				{
					Telemetric.SetContextProperty( TeleProperties.HasActiveSubscription, true );
					Telemetric.Main.TrackMetric(
						TeleMetrics.DaysSubscriptionLeft,
						( LicenseProvider.LicenseInfoAnswer.SubscriptionInfo( LicenseProvider.Decryptor ).DateEnds -
						  DateTime.Now ).TotalDays );
				}
				else
				{
					Telemetric.SetContextProperty( TeleProperties.HasExpiredSubsctiption, true );
					Telemetric.Main.TrackMetric(
						TeleMetrics.DaysSubscriptionLeft,
						( DateTime.Now - LicenseProvider.LicenseInfoAnswer.SubscriptionInfo( LicenseProvider.Decryptor ).DateEnds )
						.TotalDays );
				}

				// Runs only on the serial-key path, after the license answer has been stored.
				ModelModule.RemoveHighlyLockedMultiEntities<HudProfile>();
				ModelModule.RemoveHighlyLockedMultiEntities<PopupProfile>();

				Telemetric.SetContextProperty( TeleProperties.NLMaxBB,
					LicenseProvider.LicenseInfoAnswer.SubscriptionInfo( LicenseProvider.Decryptor ).NlCashMaxBb );
				Telemetric.SetContextProperty( TeleProperties.LimMaxBB,
					LicenseProvider.LicenseInfoAnswer.SubscriptionInfo( LicenseProvider.Decryptor ).LimCashMaxBb );
				Telemetric.SetContextProperty( TeleProperties.TrnyMaxBuyIn,
					LicenseProvider.LicenseInfoAnswer.SubscriptionInfo( LicenseProvider.Decryptor ).MaxBuyinInCents );
			}
			else
			{
				Telemetric.SetContextProperty( TeleProperties.HasSerialKey, false );

				LicenseProvider.TrialInfoAnswer = await sender.RequestUntilConnectedAsync( new TrialInfoRequest(), observer );
				LicenseProvider.Decryptor = sender.Decryptor;
				Telemetric.SetContextProperty( TeleProperties.HasActiveTrial,
					LicenseProvider.TrialInfoAnswer.TrialInfo( LicenseProvider.Decryptor ).IsActive );
				Telemetric.SetContextProperty( TeleProperties.HasExpiredTrial,
					!LicenseProvider.TrialInfoAnswer.TrialInfo( LicenseProvider.Decryptor ).IsActive );
				Telemetric.Main.TrackMetric( TeleMetrics.TrialDaysLeft,
					LicenseProvider.TrialInfoAnswer.TrialInfo( LicenseProvider.Decryptor ).DaysLeft );
			}

			// The answer may be null, which is logged in the else branch instead of being
			// dereferenced.
			var pokerMasterLicense = await sender.RequestUntilConnectedAsync( new PokerMasterLicenseRequest(), observer );
			PokerMasterLicenseProvider.PokerMasterLicenseAnswer = pokerMasterLicense;
			if( pokerMasterLicense != null )
			{
				pokerMasterLicense.Log( LogSessions.PokerMaster, LicenseProvider.Decryptor );

				// When TrialInfo is null, the null-conditional operators set both trial properties
				// to null and the days-left metric falls back to 0.
				Telemetric.SetContextProperty( TeleProperties.HasActivePokerMasterTrial,
					pokerMasterLicense.TrialInfo( LicenseProvider.Decryptor )?.IsActive );
				Telemetric.SetContextProperty( TeleProperties.HasExpiredPokerMasterTrial,
					!pokerMasterLicense.TrialInfo( LicenseProvider.Decryptor )?.IsActive );
				Telemetric.Main.TrackMetric( TeleMetrics.DaysPokerMasterTrialLeft,
					pokerMasterLicense.TrialInfo( LicenseProvider.Decryptor )?.DaysLeft ?? 0 );

				var pmSubscriptionInfo = pokerMasterLicense.PokerMasterSubscriptionInfo( LicenseProvider.Decryptor );
				// Any subscription info, active or not, marks PokerMaster as relevant and saves
				// that setting.
				if( pmSubscriptionInfo != null )
				{
					ConfigPokerMaster.I.IsRelevantToUser = true;
					ConfigPokerMaster.I.Save();

					Telemetric.SetContextProperty( TeleProperties.HasActivePokerMasterSubscription, pmSubscriptionInfo.IsActive );
					Telemetric.SetContextProperty( TeleProperties.PokerMasterSubscriptionType,
						pmSubscriptionInfo.IsHyper ? "HYPER" : "STANDARD" );
					Telemetric.Main.TrackMetric( TeleMetrics.DaysPokerMasterSubscriptionLeft, pmSubscriptionInfo.DaysLeft );
				}

			}
			else
				LogSessions.PokerMaster.LogMessage( "PokerMaster license is NULL" );

			// Starts last on the thread pool, after all version and license data has been stored.
			await Task.Run( () => new LiveModule().Initialize() );

			return true;
		}

		/// <summary>
		/// Returns true only if the database exists and is not built. A missing database returns
		/// false and is left to CreateDatabaseIfNotExists.
		/// </summary>
		private static bool CheckDatabaseNeedToRecreate()
		{
			return PgDatabaseHelper.DatabaseExists( ConfigDbServer.I.DatabaseName, ConfigDbServer.I.ServerConnection ) &&
			       !DatabaseService.IsBuilt( ConfigDbServer.I.ServerConnection, ConfigDbServer.I.DatabaseName );
		}

		/// <summary>
		///     Starts components (SmartInspect, bundled database server, ConfigDbServer) and initializes core modules.
		/// </summary>
		public static void ComponentLoad()
		{
			// Unlike LoadAsync, this path has no observer, no administrator check and no server
			// contact.
			LogSessions.Enable();
			LogSessions.OnStart();

			new Common.CommonModule().Initialize();

			// The bundled server starts only when it is not already active in the configured data
			// directory.
			if( !PgBundledServerHelper.IsServerActive( ConfigDbServer.I.DataDirectory, LogSessions.Database ) )
			{
				PgBundledServerHelper.StartServer( ConfigDbServer.I.DataDirectory, ConfigDbServer.I.BundledServerConnection.Port, null );
			}

			ConnectionProvider.IConnectionProvider = ConfigDbServer.I;
			// Proto metadata is loaded here before module initialization, a step LoadAsync does
			// not take.
			ModelModule.LoadProtoMetadata();
			new ZenreVexModule().Initialize( null );
			ZenreVexModule.OverrideMetadata();
		}
	}
}
