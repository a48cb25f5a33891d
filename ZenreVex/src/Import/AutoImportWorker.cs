using System;
using System.Threading;
using System.Threading.Tasks;
using Common;
using Common.CompositeEvents;
using ZenreVex.Common;
using ZenreVex.Config;

namespace ZenreVex.Import
{
	/// <summary>
	/// Imports new hands while the program runs: at its start every file of the auto-import
	/// folders not imported yet, then every few seconds the fresh files of those folders and the
	/// new hands of the chosen side tracker. It waits while a manual import runs, and stops when
	/// the program closes.
	/// </summary>
	public class AutoImportWorker
	{
		public static bool IsStarted;

		private const int PollIntervalMs = 3000;
		private static readonly TimeSpan FreshFilesMaxAge = TimeSpan.FromHours(1);

		private CancellationTokenSource _cancellation;

		public Task Task { get; private set; }

		public AutoImportWorker Start()
		{
			_cancellation = new CancellationTokenSource();
			Workflow.EventAggregator.GetEvent<ApplicationClosing>().Subscribe(OnApplicationClosing);
			IsStarted = true;
			Task = Task.Run(() => Run(_cancellation.Token));
			return this;
		}

		public void Stop()
		{
			IsStarted = false;
			_cancellation?.Cancel();
		}

		private void OnApplicationClosing(object _)
		{
			Stop();
		}

		private async Task Run(CancellationToken token)
		{
			var isFirstPass = true;
			while (!token.IsCancellationRequested)
			{
				if (Workflow.Get<ImportStateProvider>()?.IsManualImportRunning != true)
				{
					try
					{
						var helper = new AutoImportHelper();
						if (isFirstPass)
							foreach (var folder in ConfigAutoImport.I.AutoImportFolders)
								helper.ImportNewHands(folder);
						else
							helper.ImportFreshHandsFromFolders(FreshFilesMaxAge);
						isFirstPass = false;

						if (ConfigAutoImport.I.EnableImportFromSideTracker && ConfigAutoImport.I.SideTrackerService.Value != null)
							helper.ImportNewHandsFromSideTracker();
					}
					catch (Exception ex)
					{
						LogSessions.AutoImport.LogExceptionUnique("in " + nameof(AutoImportWorker), ex);
					}
				}

				try
				{
					await Task.Delay(PollIntervalMs, token);
				}
				catch (OperationCanceledException)
				{
				}
			}
		}
	}
}
