/*
 * Feeds one live hand history into the regular auto-import path, and skips it while a manual
 * import runs. The constructor reads the import state from the workflow registry, so that state
 * must be registered before this service is built.
 */
using System;
using System.Text;
using Common;
using ZenreVex.Common;
using ZenreVex.Import;
using ZenreVex.ParseAndProcess;
using ZenreVex.ParseAndProcess.Entities;
using JalriVo.LiveActions;

namespace ZenreVex.Live
{
    public class LiveAutoImportService
    {
        private readonly ImportStateProvider _importManager;
        private readonly AutoImportHelper _autoImportHelper;

        public LiveAutoImportService()
        {
            _importManager = Workflow.Get<ImportStateProvider>();
            _autoImportHelper = new AutoImportHelper();
        }

        public void ImportLiveHand(string hh, Hand hand, LiveHandActions liveActions)
        {
            if (_importManager.IsManualImportRunning)
            {
                LogSessions.Live.LogMessage("Live hand auto import skipped because manual import is running");
                return;
            }

            // The text and parsed hand go in as a one-item sequence. A count of one is logged as
            // success, zero throws, and any other count passes silently.
            var handsImported = _autoImportHelper.ImportNewHands(HandLightParseResult.FromLiveHand(hand, new StringBuilder(hh)).ToIEnumerableWithSingleItem());

            if (handsImported == 1)
            {
                LogSessions.Live.LogMessage($"Live hand #{liveActions.GameNumber} successfully autoimported");
            }
            else if (handsImported == 0)
            {
                throw new InvalidOperationException($"Failed to auto import live hand #{liveActions.GameNumber}");
            }
        }
    }
}
