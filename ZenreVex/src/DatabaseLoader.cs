/*
 * Makes sure a PostgreSQL server is reachable at startup. A saved custom server is tested first,
 * and the setting is cleared if that test fails. Otherwise the bundled server is started on the
 * configured data directory, after a new cluster is created there if needed. If the bundled path
 * throws, the user picks an external server, and that choice is saved for the next start. All
 * blocking database calls run on Task.Factory tasks and are awaited.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using Common;
using ZenreVex.Database;
using Npgsql;


namespace ZenreVex
{
	public class DatabaseLoader
	{
		[SuppressMessage( "ReSharper", "RCS1046" )]
		[SuppressMessage( "ReSharper", "RCS1163" )]
		public static async Task LoadAsync( ILoadStatusObserver observer )
		{
			// VerifyDatabase runs only when TryConnect succeeds, because of the short-circuit &&.
			if (ConfigDbServer.I.IsUsingCustomServer)
				if (await Task.Factory.StartNew( () => DatabaseService.TryConnect() && DatabaseService.VerifyDatabase() ))
					Common.LogSessions.Database.LogMessage( "Connection to custom posgres server is successfull" );
				else
				{
					Common.LogSessions.Database.LogMessage( "Failed to connect to custom postgres server" );
					// Clearing the flag sends this same run on to the bundled server below, and
					// saving it does the same for later starts.
					ConfigDbServer.I.IsUsingCustomServer = false;
					ConfigDbServer.I.Save();
				}

			try
			{
				// This is still true only when the custom server passed the check above.
				if (ConfigDbServer.I.IsUsingCustomServer)
					return;

				// An already-running server counts as available, so nothing is initialized or
				// started and the observer gets no status.
				if (await PgBundledServerHelper.IsServerActiveAsync( ConfigDbServer.I.DataDirectory, Common.LogSessions.Database ))
				{
					Common.LogSessions.Database.LogWarning( "Bundled server is already running. Probably server failed to stop after the last shutdown. Consider installing external PostgreSQL server." );
					return;
				}

				observer.OnStatusChanged( "Starting database server..." );

				Common.LogSessions.Database.LogMessage( $"Starting bundled server  on {ConfigDbServer.I.DataDirectory}: {ConfigDbServer.I.ServerConnection.Port}..." );

				// Runs before the server start call; an empty or missing folder is turned into a
				// fresh cluster here.
				await Task.Factory.StartNew(() => InitDatabaseIfDirectoryIsEmptyOrNotExists(ConfigDbServer.I.DataDirectory, observer));

				// Each start writes to a new log file whose name comes from the current time.
				await PgBundledServerHelper.StartServerAsync( ConfigDbServer.I.DataDirectory, ConfigDbServer.I.ServerConnection.Port, DatabaseLogFilesHelper.GetLogFileName() );

				// Old logs are pruned only after a successful start.
				DatabaseLogFilesHelper.RemoverExpiredLogFiles();

				Common.LogSessions.Database.LogMessage( $"PostgreSQL bundled server successfully started on {ConfigDbServer.I.DataDirectory}" );
			}
			catch (Exception e)
			{
				// Only failures from the try block land here, so exceptions from the custom-server
				// check above reach the caller.
				Common.LogSessions.Database.LogException( $"Can't start database server on {ConfigDbServer.I.DataDirectory}: {ConfigDbServer.I.ServerConnection.Port}", e );
				new MessageDialogService().ShowOkDialog( $"{Properties.MainWindow.CantConnectToBundledPostgres} {Properties.MainWindow.AlsoDeleteFolderMayHelp} {ConfigDbServer.I.DataDirectory}" );

				// Any failure in the bundled path falls back to asking for an external server;
				// "CalsaLia3" is the default name when none is saved.
				var res = new DatabaseDialogService().ShowDialog( ConfigDbServer.I.CustomServerConnection, DatabaseTypes.H2N3, ConfigDbServer.I.CustomServerDatabaseName ?? "CalsaLia3",true,true);

				// A null result means the dialog was cancelled.
				if( res is null )
				{
					Common.LogSessions.Database.LogMessage( "PostgreSQL server dialog canceled. Closing application..." );
					Common.ApplicationHelper.ShutDown();
					return;
				}

				Common.LogSessions.Database.LogMessage( $"User selected external postgres server {res.ServerConnection}/{res.DatabaseName}" );

				// The next LoadAsync takes the custom-server branch with this choice.
				ConfigDbServer.I.SetCustomServer( res.ServerConnection, res.DatabaseName ).Save();
			}
		}

		[SuppressMessage( "ReSharper", "RCS1046" )]
		[SuppressMessage( "ReSharper", "RCS1163" )]
		public static async Task CreateDatabaseIfNotExists( string databaseName, ServerConnection sc, ILoadStatusObserver observer )
		{
			// If the database already exists, nothing is logged, no status is sent and nothing is
			// created.
			if (!(await Task.Factory.StartNew(() => PgDatabaseHelper.DatabaseExists(databaseName, sc))))
			{
				Common.LogSessions.Database.LogMessage($"Creating database : {sc}; {databaseName}");

				// The observer may be null here, unlike in LoadAsync.
				observer?.OnStatusChanged( "Creating database..." );

				await Task.Factory.StartNew(() => DatabaseService.CreateDatabase(sc, databaseName));
			}
		}

		private static void InitDatabaseIfDirectoryIsEmptyOrNotExists(string directory, ILoadStatusObserver observer)
		{
			// If the directory is not seen as a cluster, any contents are deleted first, so the
			// cluster is created in an empty folder.
			if (!PgBundledServerHelper.IsDatabaseCluster(directory))
			{
				Common.LogSessions.Database.LogMessage($"Initializing database cluseter on {directory}");
				observer.OnStatusChanged("Initializing database cluster...");
				DirectoryHelper.DeleteIfExists(directory);
				PgBundledServerHelper.InitDatabaseCluster(directory);
			}
		}
	}
}
