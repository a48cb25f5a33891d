/*
 * Backs a settings page for choosing which PostgreSQL database the application uses: a database on
 * the bundled server, a database on a custom server, or a different data directory for the bundled
 * server. Databases on the bundled server are listed with their sizes, and rows can be added,
 * dropped or activated. A switch never changes the live ConfigDbServer.I: the command clones it,
 * edits the clone, passes the serialized clone to SwitchDatabase.exe and shuts the application
 * down. Creating a database is split in two: a command adds an editable row, and an event handler
 * creates the database when editing ends.
 */
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace ZenreVex.Config
{
	public class ConfigDatabasesViewModel : ObservableObject
	{
		#region Field

		private bool m_IsCustomPgServer = false;

		private DatabaseViewModel m_SelectedDatabase      = null;
		/// <summary>
		/// These fields copy ConfigDbServer.I once, when the view model is constructed, and do not
		/// follow later changes to it.
		/// </summary>
		private bool              m_IsCustomConnectString = ConfigDbServer.I.IsUsingCustomServer;
		private string            m_CustomDatabaseName    = ConfigDbServer.I.CustomServerDatabaseName;
		private string            m_DatabaseClusterPath   = ConfigDbServer.I.DataDirectory;
		#endregion
		
		#region Property

		public DatabaseViewModel SelectedDatabase
		{
			get => m_SelectedDatabase;
			set
			{
				m_SelectedDatabase = value;
				RaisePropertyChanged(() => SelectedDatabase);
			}
		}

		/// <summary>
		/// Backed by m_IsCustomConnectString; m_IsCustomPgServer keeps its initial false in this
		/// class, so any change of the value to false calls LoadDatabasesAsync.
		/// </summary>
		public bool	IsCustomPgServer
		{
			get => m_IsCustomConnectString;
			set
			{
				if (m_IsCustomConnectString == value)
					return;
				m_IsCustomConnectString = value;
				RaisePropertyChanged(() => IsCustomPgServer);

				if (!m_IsCustomPgServer && !value)
					LoadDatabasesAsync();
			}
		}

		public string CustomServerDatabaseName
		{
			get => m_CustomDatabaseName;
			set
			{
				m_CustomDatabaseName = value;
				RaisePropertyChanged(() => CustomServerDatabaseName);
			}
		}

		public string DatabaseClusterPath
		{
			get => m_DatabaseClusterPath;
			set
			{
				m_DatabaseClusterPath = value;
				RaisePropertyChanged(() => DatabaseClusterPath);
			}
		}

		private ObservableCollection<DatabaseViewModel> m_Databases = null;

		public ObservableCollection<DatabaseViewModel> Databases
		{
			get => m_Databases;
			set
			{
				m_Databases = value;
				RaisePropertyChanged(() => Databases);
			}
		}

		public RelayCommand<DatabaseViewModel> RemoveDatabaseCommand { get; set; } = null;

		public RelayCommand<DatabaseViewModel> ActivateDatabaseCommand { get; set; } = null;

		public ICommand CreateDatabaseCommand { get; set; } = null;

		public ICommand ConnectToCustomServerCommand { get; set; } = null;

		public ICommand OpenPgAdminCommand { get; set; } = null;

		public ICommand ChangeDatabaseClusterCommand { get; set; } = null;

		public ICommand OpenDatabaseClusterFolderCommand { get; set; } = null;

		#endregion

		#region Methods

		#region public

		public ConfigDatabasesViewModel()
		{
			RemoveDatabaseCommand            = new RelayCommand<DatabaseViewModel>(RemoveDatabaseExecute);
			ActivateDatabaseCommand          = new RelayCommand<DatabaseViewModel>(ActivateDatabaseExecute);
			CreateDatabaseCommand            = new RelayCommand(CreateDatabaseExecute);
			ConnectToCustomServerCommand     = new RelayCommand(ConnectToCustomServerExecute);
			OpenPgAdminCommand               = new RelayCommand(OpenPgAdminExecute);
			ChangeDatabaseClusterCommand     = new RelayCommand(ChangeDatabaseClusterExecute);
			OpenDatabaseClusterFolderCommand = new RelayCommand(OpenDatabaseClusterFolderExecute);
		}

		/// <summary>
		/// Does nothing for a custom server, or when the bundled server is not running, which
		/// leaves Databases as it was (null on first load). SelectedDatabase becomes null when no
		/// row matches the configured bundled database name.
		/// </summary>
		public async Task Load()
		{
			if (!IsCustomPgServer)
			{
				bool isActive = await PgBundledServerHelper.IsServerActiveAsync(ConfigDbServer.I.DataDirectory, LogSessions.Database);

				if (!isActive)
					return;

				ObservableCollection<DatabaseViewModel> databases = (await GetDatabasesAsync()).ToObservableCollection();

				Databases = databases;

				SelectedDatabase = Databases.FirstOrDefault(x => x.Name == ConfigDbServer.I.BundledServerDatabaseName);
			}
		}

		public async Task<List<DatabaseViewModel>> GetDatabasesAsync()
		{
			// The query runs on a worker thread, and ToList forces the lazy GetDatabases sequence
			// to run there rather than on the caller.
			return await Task.Factory.StartNew(() => GetDatabases().ToList());
		}

		/// <summary>
		/// Each database costs a second query for its size; if that query fails, the error is
		/// logged and the row is still returned with a null size.
		/// </summary>
		public IEnumerable<DatabaseViewModel> GetDatabases()
		{
			return PgDatabaseHelper.GetAllDatabases(ConfigDbServer.I.BundledServerConnection)
				.Select(database =>
				{
					string size = null;

					try
					{
						size = PgDatabaseHelper.GetDatabaseSizeString(ConfigDbServer.I.BundledServerConnection, database);
					}
					catch (Exception ex)
					{
						LogSessions.Database.LogException($"in { nameof(GetDatabases) } while getting database size of { database }", ex);
					}

					return new DatabaseViewModel(database, size);
				});
		}

		public void OpenPgAdminExecute()
		{
			Process.Start(Path.Combine(PgBundledServerHelper.PgsqlBinDirectory, "pgadmin.exe"));
		}

		public void ConnectToCustomServerExecute()
		{
			DatabaseDialogResult result = null;

			// Every path through the body ends in break, so the loop runs at most once and serves
			// as a block that can be left early.
			while (true)
			{
				// "CalsaLia3" is offered only when no custom database name is stored.
				result = Workflow.Get<IDatabaseDialogService>().ShowDialog(ConfigDbServer.I.CustomServerConnection, DatabaseTypes.H2N3, ConfigDbServer.I.CustomServerDatabaseName ?? "CalsaLia3", showPostgresButton: false, showFileButton: true);

				if (result == null)
					break;

				// Choosing the custom server and database already in use (same name, host and
				// port) is not a change, so nothing restarts.
				if (ConfigDbServer.I.IsUsingCustomServer && result.DatabaseName == ConfigDbServer.I.CustomServerDatabaseName && result.ServerConnection.Host == ConfigDbServer.I.CustomServerConnection.Host && result.ServerConnection.Port == ConfigDbServer.I.CustomServerConnection.Port)
					break;

				ConfigDbServer configDbServer 		= ConfigDbServer.I.CloneByProto<ConfigDbServer>();
							   configDbServer.IsUsingCustomServer        = true;
							   configDbServer.CustomServerConnection	 = result.ServerConnection;
							   configDbServer.CustomServerDatabaseName   = result.DatabaseName;

				// Builds the database on the chosen server first if it has not been built yet, so
				// the restarted application finds it ready.
				if (!DatabaseService.IsBuilt(result.ServerConnection, result.DatabaseName))
					DatabaseService.BuildDatabase(result.ServerConnection, result.DatabaseName);

				ExecuteDatabaseSwitch(configDbServer);
				break;
			}
		}

		public void CreateDatabaseExecute()
		{
			// Returns early when the list was never loaded, for example while a custom server is
			// in use.
			if (Databases == null)
				return;

			// This adds an editable row to the list; the database is created on the server once
			// its name is entered and the row leaves edit mode.
			DatabaseViewModel model = new DatabaseViewModel("new database")
			{
				IsInEditMode = true
			};
			model.PropertyChanged += OnNewDatabaseEdited;

			Databases.Add(model);
			SelectedDatabase = model;
		}

		private void OnNewDatabaseEdited(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			var database = (DatabaseViewModel)sender;
			// Reacts only when IsInEditMode changes to false, meaning the user has finished
			// editing the new row's name.
			if (e.PropertyName != nameof(DatabaseViewModel.IsInEditMode) || database.IsInEditMode)
				return;

			// Unsubscribing first means the database is created at most once for each row.
			database.PropertyChanged -= OnNewDatabaseEdited;
			try
			{
				DatabaseService.CreateDatabase(ConfigDbServer.I.BundledServerConnection, database.Name);
			}
			catch (Exception ex)
			{
				OnCreateDatabaseFailed(database, ex);
			}
		}

		/// <summary>
		/// Removes the row that failed to be created, so the list shows only databases that exist
		/// on the server.
		/// </summary>
		private void OnCreateDatabaseFailed(DatabaseViewModel database, Exception ex)
		{
			LogSessions.Database.LogException($"in { nameof(CreateDatabaseExecute) } while creating { database.Name }", ex);
			Databases.Remove(database);
			Workflow.Get<IMessageDialogService>().ShowOkDialog(ex.Message);
		}

		public void ActivateDatabaseExecute(DatabaseViewModel database)
		{
			ConfigDbServer configServer;

			if (database == null)
				return;

			configServer  				= ConfigDbServer.I.CloneByProto<ConfigDbServer>();
			configServer.IsUsingCustomServer = false;

			configServer.BundledServerDatabaseName = database.Name;

			ExecuteDatabaseSwitch(configServer);
		}

		public void RemoveDatabaseExecute(DatabaseViewModel database)
		{
			if (database == null)
				return;

			// Only Yes proceeds; No and Cancel both leave the database untouched.
			if (Workflow.Get<IMessageDialogService>().ShowYesNoCancelDialog($"{ Properties.Config.AreYouSureRemoveDatabase } \"{ database.Name }\"?") != MessageBoxResult.Yes)
				return;

			try
			{
				PgDatabaseHelper.DropDatabase(ConfigDbServer.I.BundledServerConnection, database.Name);
				Databases?.Remove(database);

				// Selection moves to the first remaining row, or to null if the list is now empty.
				SelectedDatabase = Databases.FirstOrDefault();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		public void ChangeDatabaseClusterExecute()
		{
			string database = null;

			while (true) 
			{
				database = Workflow.Get<IFileDialogs>().ChooseDirectory();

				if (database == null)
					break;

				if (database == ConfigDbServer.I.DataDirectory)
					break;

				// A folder that is not already a cluster gets a subfolder added, e.g. D:\Data
				// becomes D:\Data\h2ndb.
				if (!PgBundledServerHelper.IsDatabaseCluster(database))
					database += "\\h2ndb";

				ConfigDbServer configDbServer = ConfigDbServer.I.CloneByProto<ConfigDbServer>();
							   configDbServer.CustomDataDirectory = database;

				ExecuteDatabaseSwitch(configDbServer);
				break;
			}
		}

		public void OpenDatabaseClusterFolderExecute()
		{
			// UseShellExecute lets the shell open the directory in its default file browser.
			Process.Start(new ProcessStartInfo(ConfigDbServer.I.DataDirectory) { UseShellExecute = true });
		}

		#endregion

		#region private

		/// <summary>
		/// Starts SwitchDatabase.exe with the new configuration serialized as its argument, then
		/// shuts this application down.
		/// </summary>
		private void ExecuteDatabaseSwitch(ConfigDbServer configDbServer)
		{
			Process.Start("SwitchDatabase.exe", ProtoHelper.SerializeToString(configDbServer));
			ApplicationHelper.ShutDown();
		}

		/// <summary>
		/// Runs as fire-and-forget from the property setter. It acts only while the stored
		/// configuration still uses the custom server: it starts the bundled server on the
		/// configured data directory and port if that server is not running, then reloads the list.
		/// </summary>
		private async void LoadDatabasesAsync()
		{
			if (ConfigDbServer.I.IsUsingCustomServer)
			{
				bool isActive = await PgBundledServerHelper.IsServerActiveAsync(ConfigDbServer.I.DataDirectory, LogSessions.Database);

				if (!isActive)
					await PgBundledServerHelper.StartServerAsync(ConfigDbServer.I.DataDirectory, ConfigDbServer.I.BundledServerConnection.Port, DatabaseLogFilesHelper.GetLogFileName());

				await Load();
			}
		}

		private bool CanRejoinDemo()
		{
			// True when the list is not loaded or no row is in edit mode.
			return Databases?.Any(x => x.IsInEditMode) != true;
		}

		private List<DatabaseViewModel> LoadDatabases()
		{
			return GetDatabases().ToList();
		}
		#endregion

		#endregion
	}
}
