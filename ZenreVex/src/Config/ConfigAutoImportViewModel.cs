/*
 * Edits the auto-import settings: a list of watched folders, an archive folder with an on/off
 * switch, and an optional secondary database to import from. SetModel copies a stored
 * ConfigAutoImport into bindable properties and wraps each folder path in a folder view model.
 * GetModel writes the values back into the same model. It resets the side tracker service only
 * when a side-import setting differs from what the model held, and it then switches side import
 * off if no database is set. ChangeSideDatabaseCommand opens a database picker, and the command is
 * enabled only while side import is on.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Database;

namespace ZenreVex.Config
{
	public class ConfigAutoImportViewModel : ConfigViewModelBase<ConfigAutoImport>
	{
		private FoldersListViewModel autoImportFolders;
		private FolderViewModel archiveDirectory;
		private bool enableArchive;
		private bool enableImportFromSideTracker;
		private string sideDatabaseName;
		/// <summary>
		/// A public field rather than a property, so assigning it raises no PropertyChanged and a
		/// binding on it is not refreshed.
		/// </summary>
		public ServerConnection SideServerConnection;
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ConfigAutoImportViewModel(ConfigAutoImport model, bool setModel = true, object parent = null) : base(model, setModel, parent)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void SetModel(ConfigAutoImport model)
		{
			// Each stored path string becomes a FolderModel. The list gets its own new
			// UndoRedoManager, so its undo history is separate from any other editor's.
			this.AutoImportFolders = new FoldersListViewModel((from x in model.AutoImportFolders
			select new FolderModel { Path = x }).ToList<FolderModel>(), new UndoRedoManager());
			this.ArchiveDirectory = new FolderViewModel(new FolderModel { Path = model.ArchiveDirectory }, true, null);
			this.EnableArchive = model.EnableArchive;
			this.EnableImportFromSideTracker = model.EnableImportFromSideTracker;
			this.SideDatabaseName = model.SideDatabaseName;
			// A null stored connection is replaced with a fresh ServerConnection, so the database
			// dialog is handed an instance rather than null.
			this.SideServerConnection = (model.SideServerConnection ?? new ServerConnection());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override ConfigAutoImport GetModel(ConfigAutoImport model)
		{
			model.AutoImportFolders = (from x in this.AutoImportFolders.GetModel()
			select x.Path).ToList<string>();
			model.ArchiveDirectory = this.ArchiveDirectory.GetModel().Path;
			model.EnableArchive = this.EnableArchive;
			// object.Equals allows null on either side and uses ServerConnection's own Equals if
			// it has one. If the model held a null connection, SetModel put a new one here, so
			// this test counts it as a change and the service is reset.
			if (model.EnableImportFromSideTracker != this.EnableImportFromSideTracker || model.SideDatabaseName != this.SideDatabaseName || !object.Equals(model.SideServerConnection, this.SideServerConnection))
			{
				model.EnableImportFromSideTracker = this.EnableImportFromSideTracker;
				model.SideDatabaseName = this.SideDatabaseName;
				model.SideServerConnection = this.SideServerConnection;
				// Runs after the three new values are stored, so the reset sees the updated
				// side-tracker settings.
				model.ResetSideTrackerService();
			}
			// Checked on every save, changed or not. A name of "" or "   ", or a null connection
			// on the model, forces side import off even if the checkbox was ticked.
			if (string.IsNullOrWhiteSpace(this.SideDatabaseName) || model.SideServerConnection == null)
			{
				model.EnableImportFromSideTracker = false;
			}
			return model;
		}

		public FoldersListViewModel AutoImportFolders
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.autoImportFolders;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.autoImportFolders = value;
				base.RaisePropertyChanged("AutoImportFolders");
			}
		}

		public FolderViewModel ArchiveDirectory
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.archiveDirectory;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.archiveDirectory = value;
				base.RaisePropertyChanged("ArchiveDirectory");
			}
		}

		public bool EnableArchive
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.enableArchive;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.enableArchive = value;
				base.RaisePropertyChanged("EnableArchive");
			}
		}

		public bool EnableImportFromSideTracker
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.enableImportFromSideTracker;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.enableImportFromSideTracker = value;
				base.RaisePropertyChanged("EnableImportFromSideTracker");
			}
		}

		public string SideDatabaseName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.sideDatabaseName;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.sideDatabaseName = value;
				base.RaisePropertyChanged("SideDatabaseName");
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnChangeSideDatabase()
		{
			// The picker is offered the HM1, HM2 and PT4 database types and starts from the
			// current connection and name.
			DatabaseDialogResult databaseDialogResult = Workflow.Get<IDatabaseDialogService>().ShowDialog(this.SideServerConnection, DatabaseTypes.HM1 | DatabaseTypes.HM2 | DatabaseTypes.PT4, this.SideDatabaseName, false, false, null);
			// A null result leaves both the name and the connection as they were.
			if (databaseDialogResult == null)
			{
				return;
			}
			this.SideDatabaseName = databaseDialogResult.DatabaseName;
			this.SideServerConnection = databaseDialogResult.ServerConnection;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool CanChangeSideDatabase()
		{
			return this.EnableImportFromSideTracker;
		}

		public ICommand ChangeSideDatabaseCommand
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Each read of this property builds a new RelayCommand around the same two
				// methods.
				return new RelayCommand(new Action(this.OnChangeSideDatabase), new Func<bool>(this.CanChangeSideDatabase));
			}
		}
	}
}
