using System;
using System.Text;
using Common;
using ZenreVex.Database;
using ZenreVex.Hud;
using ZenreVex.Import;
using ZenreVex.Live.Entities;
using ZenreVex.ParseAndProcess;
using JalriVo;
using JalriVo.HandHistoryConverter;
using JalriVo.LiveActions;

namespace ZenreVex.Live
{
    public partial class LiveActionsHub
    {
        private readonly ILiveHandActionsConverter _liveActionsConverter;
        private readonly ILiveActionHhConverter _hhConverter;
        private readonly ILiveHandsSaver _liveHandsSaver;
        private readonly ILiveActionPostProcessor _postProcessor;
        private readonly SessionAdvanced _log;
        private readonly LiveAutoImportService _liveAutoImportService;
        private readonly HudManager _hudManager;

        public void HandleLiveHandActions(LiveHandActions liveHandActions, IntPtr tableHwnd)
        {
            LiveHandActions postProcessedLiveHandActions = _postProcessor?.Process(liveHandActions);

            if (postProcessedLiveHandActions == null)
            {
                throw new InvalidOperationException("Post processed liva actions can't be null");
            }

            _log.LogString("ConvertedActions", JsonHelper.ToJson(postProcessedLiveHandActions));

            var hand = _liveActionsConverter.Convert(postProcessedLiveHandActions);

            if (hand == null)
            {
                return;
            }

            hand.TableHwnd = tableHwnd;

            if (tableHwnd != IntPtr.Zero)
            {
                try
                {
                    _hudManager.OnLiveHandReceived(hand);
                }
                catch (Exception e)
                {
                    _log?.LogException("Failed to show HUD on live action", e);
                }
            }

            if (!postProcessedLiveHandActions.IsEnded)
            {
                return;
            }

            AutoImportHh(postProcessedLiveHandActions, hand);
        }

        public virtual void AutoImportHh(LiveHandActions liveHandActions, Hand hand)
        {
#if DEV_MODE
#else
            if (!AppConfig.I.LiveHandImportSettings.ImportAutomatically)
            {
                return;
            }
#endif
            // A hand sent again is neither saved nor imported a second time.
            if (AutoImportHelper.AutoImportedHands.Contains(hand.GameNumber) || DatabaseService.DatabaseContainsHand(hand.GameNumber, hand.Room))
            {
                _log?.LogMessage($"Live hand #{hand.GameNumber} is already imported.");
                return;
            }

            var hh = _hhConverter?.Convert(liveHandActions)?.ToString();
            if (hh == null)
            {
                return;
            }

            _log?.LogString($"HH #{liveHandActions.GameNumber}", hh);
            
            _liveHandsSaver?.SaveLiveHh(hh.ToString(), hand.DatePlayed, hand.TableName, hand.Room.ToString());

            _liveAutoImportService?.ImportLiveHand(hh, hand, liveHandActions);
        }
    }
}
