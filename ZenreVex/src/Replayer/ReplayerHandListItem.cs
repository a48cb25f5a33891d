/*
 * Holds a parsed hand with a focused player and summary values for one hand-list row: the final
 * pot, whether there was a showdown, the hero's VPIP and winnings.
 */
using Common;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// A row of the replayer's hand list.
    /// </summary>
    public class ReplayerHandListItem : ObservableObject
    {
        public Hand Hand { get; set; }
        public PlayerInHand FocusedPlayer { get; set; }
        public double FinalPot { get; set; }
        public bool HasShowdown { get; set; }
        public bool HeroDidVpip { get; set; }
        public double HeroAmountWon { get; set; }
    }
}
