using Common;

namespace ZenreVex.Import
{
    /// <summary>
    /// Tells whether a manual import is running.
    /// </summary>
    public class ImportStateProvider
    {
        public bool IsManualImportRunning { get; private set; }

        public ImportStateProvider()
        {
            // The flag follows whichever of the two events was published last.
            Workflow.EventAggregator.GetEvent<ManualImportStarted>().Subscribe(_ => IsManualImportRunning = true);
            Workflow.EventAggregator.GetEvent<ManualImportStopped>().Subscribe(_ => IsManualImportRunning = false);
        }
    }
}
