using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// Opens a hand history in a new replayer window with its HUD; a history that does not parse opens nothing.
    /// </summary>
    public class ShowHandHistoryService : IShowHandHistoryService
    {
        public void ShowHandHistory(string hh, bool topMost = false)
        {
            var hand = Hand.FromHandHistory(hh, Workflow.Get<IRegHelper>(), ConfigGameTypes.I.GameTypes, null, false);
            if (hand == null)
            {
                LogSessions.Replayer.LogWarning("ShowHandHistory: hand history not parsed");
                return;
            }

            var window = ReplayerWindow.Create(new ReplayerViewProps { Hand = hand, Player = hand.HeroPlayerByConfig?.Nickname, Options = { ShowHud = true } });
            window.Topmost = topMost;
            window.Show();
        }
    }
}
