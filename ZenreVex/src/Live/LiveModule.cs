/*
 * Sets up live-hand capture: it registers a new auto-import service in the workflow registry,
 * installs the capture driver when the helper reports it missing, then builds and registers the
 * session service and the capture hub.
 */
using System.Threading.Tasks;
using Common;
using CalsaLia.PokerMasterCore;
using CalsaLia.PokerMasterCore.Services;
using ZenreVex.Common;
using ZenreVex.Import;
using ZenreVex.Live.Entities;
using ZenreVex.ParseAndProcess;
using ZenreVex.PokerMaster;
using ZenreVex.PokerMaster.Helpers;
using JalriVo;
using JalriVo.HandHistoryConverter;
using JalriVo.LiveActions;

namespace ZenreVex.Live
{
    public class LiveModule
    {
        public void Initialize()
        {
            Workflow.RegisterInstance(new LiveAutoImportService());

            if (WinPCapInstallHelper.IsWinPCapInstalled())
            {
                LogSessions.Live.LogMessage("WinPCap is already installed.");
            }
            else
            {
                LogSessions.Live.LogMessage("WinPCap is not installed. Starting installation...");
                // Installation runs inline, so the session service and hub are built only after it
                // returns.
                WinPCapInstallHelper.Install();
            }

            var pokerMasterSessionService = new PokerMasterSessionService(
                ConfigPokerMaster.I,
                new PokerMasterBodyDecryptor(),
                new PokerMasterLogger(LogSessions.PokerMaster));
            Workflow.RegisterInstance(pokerMasterSessionService);

            // The hub is registered after its Start is queued, so Start may already be running
            // when other code looks it up.
            var pokerMasterHub = new PokerMasterHub();
            // Start runs on a thread-pool task, so Initialize returns without waiting; an exception
            // that ends it is logged.
            Task.Run(() => pokerMasterHub.Start()).ContinueWith(x => LogSessions.Live.LogException("PokerMaster capture stopped", x.Exception), TaskContinuationOptions.OnlyOnFaulted);
            Workflow.RegisterInstance(pokerMasterHub);
        }
    }
}
