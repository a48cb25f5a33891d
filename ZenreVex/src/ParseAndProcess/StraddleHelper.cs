using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// Preflop acting order: from UTG down to the big blind, and the straddler after the big blind
    /// when the hand has a straddle.
    /// </summary>
    public static class StraddleHelper
    {
        /// <summary>
        /// True when player acts after other preflop.
        /// </summary>
        public static bool ActsLastPreflop(bool hasStraddle, PlayerInHand player, PlayerInHand other)
        {
            return PreflopTurn(hasStraddle, player) > PreflopTurn(hasStraddle, other);
        }

        private static int PreflopTurn(bool hasStraddle, PlayerInHand player)
        {
            return hasStraddle && (player.PostedStraddle || player.Position == Positions.Straddle) ? int.MaxValue : -(int)player.Position;
        }
    }
}
