/*
 * Runs a manual import from the import screen's commands: the chosen files, or the hand history
 * files of a chosen folder, go to Import, which counts their unimported hands, writes them with
 * LightImportWorker and passes the written hands to BuildStatsWorker. While an import runs, a
 * thread timer raises the progress properties every 300 ms, and IsImporting disables both import
 * commands and enables Stop. ImportOrShowError shows any failure through Result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.Properties;

namespace ZenreVex.Import
{
	/// <summary>
	/// The import screen: imports the hands of chosen files or of a folder in two stages, the hands
	/// written to the database (LightImportWorker), then their statistics built on several threads
	/// (BuildStatsWorker); shows the progress of both. A stop ends the first stage; the hands it
	/// wrote still get their statistics. A manual import publishes ManualImportStarted and
	/// ManualImportStopped.
	/// </summary>
	public class ImportViewModel : ObservableObject
	{
		/// <summary>
		/// Built without a due time, so it stays idle until Import starts it with Change; the
		/// finally block stops it again.
		/// </summary>
		private readonly Timer _refreshTimer;
		private Worker _worker;
		private bool _isImporting;
		private bool _isCompleted;
		/// <summary>
		/// Set only once the first stage ends, so build progress reads 0 until then.
		/// </summary>
		private int _handsToBuild;
		private string _result;

		public ImportViewModel()
		{
			IsFirstImport = DatabaseService.GetHandsCount() == 0;
			ImportFilesCommand = new RelayCommand(ImportFilesExecute, () => !IsImporting);
			ImportFolderCommand = new RelayCommand(ImportFolderExecute, () => !IsImporting);
			StopCommand = new RelayCommand(Stop, () => IsImporting);
			_refreshTimer = new Timer(_ => RaiseProgressChanged());
		}

		public ICommand ImportFilesCommand { get; }
		public ICommand ImportFolderCommand { get; }
		public ICommand StopCommand { get; }

		/// <summary>
		/// The database holds no hand yet.
		/// </summary>
		public bool IsFirstImport { get; }

		public LightImportFromHandsObserver LightImport { get; private set; } = new LightImportFromHandsObserver();
		public BuildStatsWorkerPararrelObserver BuildStats { get; private set; } = new BuildStatsWorkerPararrelObserver();

		public double LightImportProgress => LightImport.ProgressPercents;
		public string LightImportDetails => LightImport.ProgressDetails;
		/// <summary>
		/// With 50 of 200 hands built this gives 25; a zero count gives 0 instead of dividing by
		/// zero.
		/// </summary>
		public double BuildStatsProgress => _handsToBuild > 0 ? BuildStats.HandsProcessedCount * 100.0 / _handsToBuild : 0;
		public string BuildStatsDetails => $"{BuildStats.HandsProcessedCount}/{_handsToBuild} {MainWindow.Hands}";

		public bool IsImporting
		{
			get { return _isImporting; }
			private set { _isImporting = value; RaisePropertyChanged("IsImporting"); }
		}

		public bool IsCompleted
		{
			get { return _isCompleted; }
			private set { _isCompleted = value; RaisePropertyChanged("IsCompleted"); }
		}

		public string Result
		{
			get { return _result; }
			private set { _result = value; RaisePropertyChanged("Result"); }
		}

		/// <summary>
		/// Imports the hands of the files; returns the count of new hands written.
		/// </summary>
		public async Task<int> Import(IEnumerable<string> files)
		{
			_handsToBuild = 0;
			LightImport = new LightImportFromHandsObserver();
			BuildStats = new BuildStatsWorkerPararrelObserver { Controller = new BuildStatsWorkerObserversController(null) };
			IsCompleted = false;
			IsImporting = true;
			Workflow.EventAggregator.GetEvent<ManualImportStarted>().Publish(null);
			_refreshTimer.Change(0, 300);
			try
			{
				var helper = new AutoImportHelper();
				// Read before any hand is written, because BuildStatsWorker numbers the written
				// hands upward from this id; with 1000 hands stored, the first new hand gets 1001.
				var firstIdInDatabase = DatabaseService.GetHandsCount() + 1;
				// Skips temp-data files and files already imported; the sum is the first stage's
				// total for its percentage.
				LightImport.HandsToImportCount = await Task.Run(() => files.Where(x => !AutoImportHelper.IsFileContainsTempData(x) && !ImportedFilesService.IsFileImportedOrCatch(x, false))
					.Sum(x => HandsFromFilesProvider.GetHandsLightFromFile(x).Count()));
				var light = new LightImportWorker(helper.GetHandsToImport(files), DatabaseService.NextImportNumber()) { EnumerationWorkerObserver = LightImport };
				// Only the first stage is kept here, so Stop never reaches the build stage.
				_worker = light;
				await Task.Run(light.Start);

				_handsToBuild = light.ImportedHands.Count;
				if (_handsToBuild > 0)
				{
					var ended = new TaskCompletionSource<bool>();
					var build = new BuildStatsWorker(light.ImportedHands, firstIdInDatabase, Environment.ProcessorCount) { EnumerationWorkerObserver = BuildStats };
					// Whichever of Completed or Stopped fires first settles the task, and
					// TrySetResult ignores the later one. A stopped build becomes an exception, so
					// Result gets no hand count.
					build.Completed += _ => ended.TrySetResult(true);
					build.Stopped += _ => ended.TrySetResult(false);
					await Task.Run(build.Start);
					if (!await ended.Task)
						throw new InvalidOperationException("Statistics of some hands could not be built; see the log");
				}

				Result = $"{light.ImportedHands.Count} {MainWindow.Hands}, {LightImport.DuplicatesCount} {MainWindow.Duplicates}";
				return light.ImportedHands.Count;
			}
			finally
			{
				// Runs on failure too, so the timer halts, the commands come back and
				// ManualImportStopped is published even when a stage throws. The last refresh
				// shows the final counts.
				_refreshTimer.Change(Timeout.Infinite, Timeout.Infinite);
				_worker = null;
				IsImporting = false;
				IsCompleted = true;
				RaiseProgressChanged();
				Workflow.EventAggregator.GetEvent<ManualImportStopped>().Publish(null);
			}
		}

		public void Stop()
		{
			_worker?.Stop();
		}

		private async void ImportFilesExecute()
		{
			var files = Workflow.Get<IFileDialogs>().ChooseFiles(true, "Hand histories (*.txt)|*.txt|All files (*.*)|*.*");
			if (files != null && files.Count > 0)
				await ImportOrShowError(files);
		}

		private async void ImportFolderExecute()
		{
			var folder = Workflow.Get<IFileDialogs>().ChooseDirectory();
			if (folder != null)
				await ImportOrShowError(HandsFromFilesProvider.GetHhFilesExcludingTempData(folder).ToList());
		}

		private async Task ImportOrShowError(IEnumerable<string> files)
		{
			try
			{
				await Import(files);
			}
			catch (Exception ex)
			{
				// Import's finally block has already reset the screen; here the error is only
				// logged and shown.
				LogSessions.Main.LogException("Import of hands failed", ex);
				Result = "Import failed: " + ex.Message;
			}
		}

		private void RaiseProgressChanged()
		{
			RaisePropertyChanged("LightImportProgress");
			RaisePropertyChanged("LightImportDetails");
			RaisePropertyChanged("BuildStatsProgress");
			RaisePropertyChanged("BuildStatsDetails");
		}
	}
}
