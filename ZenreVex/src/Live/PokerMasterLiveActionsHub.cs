/*
 * Adds a license gate in front of the base auto-import: a hand is saved and imported only when the
 * license provider allows saving it, given the subscription and trial info from the held license
 * answer. Both are passed as null when no answer is held.
 */
using ClientServerCommon;
using Common;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess;
using JalriVo.HandHistoryConverter;
using JalriVo.LiveActions;

namespace ZenreVex.Live
{
    public class PokerMasterLiveActionsHub : LiveActionsHub
    {
        /// <summary>
        /// Set on the first refused hand and never reset, so the warning is logged once per hub
        /// instance.
        /// </summary>
        private bool _hhWasNotSavedBecauseOfLicenseRestrictions;

        public PokerMasterLiveActionsHub(ILiveHandActionsConverter liveActionsConverter, ILiveActionHhConverter hhConverter, ILiveHandsSaver liveHandsSaver, ILiveActionPostProcessor postProcessor, SessionAdvanced log) 
            : base(liveActionsConverter, hhConverter, liveHandsSaver, postProcessor, log)
        {
        }

        public override void AutoImportHh(LiveHandActions liveHandActions, Hand hand)
        {
            if (PokerMasterLicenseProvider.IsHhSavingAllowed(liveHandActions, PokerMasterLicenseProvider.PokerMasterLicenseAnswer?.PokerMasterSubscriptionInfo(LicenseProvider.Decryptor), PokerMasterLicenseProvider.PokerMasterLicenseAnswer?.TrialInfo(LicenseProvider.Decryptor)))
            {
                base.AutoImportHh(liveHandActions, hand);
            }
            else if (!_hhWasNotSavedBecauseOfLicenseRestrictions)
            {
                _hhWasNotSavedBecauseOfLicenseRestrictions = true;
                LogSessions.PokerMaster.LogWarning("PokerMaster hh wasn't saved because of license restrictions.");
            }
        }
    }
}
