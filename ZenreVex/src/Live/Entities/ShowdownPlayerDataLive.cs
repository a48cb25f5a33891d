using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Live.Entities
{
    /// <summary>
    /// The cards a player showed, by seat numbered from 0.
    /// </summary>
    public class ShowdownPlayerDataLive
    {
        public int SeatNmb;
        public PocketCards PocketCards;

        public static ShowdownPlayerDataLive FromPlayerInHand(PlayerInHand player)
        {
            return new ShowdownPlayerDataLive { SeatNmb = player.SeatNmb - 1, PocketCards = player.PocketCards };
        }
    }
}
