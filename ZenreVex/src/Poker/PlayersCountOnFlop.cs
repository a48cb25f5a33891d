namespace ZenreVex.Poker
{
    /// <summary>
    /// Players who saw the flop; None for a hand that ended preflop. Stored in 2 bits.
    /// </summary>
    public enum PlayersCountOnFlop
    {
        None,
        Two,
        Three,
        FourOrMore
    }

    public static class PlayersCountOnFlopHelper
    {
        public static PlayersCountOnFlop ToPlayersCountOnFlop(int count)
        {
            if (count < 2)
                return PlayersCountOnFlop.None;
            if (count == 2)
                return PlayersCountOnFlop.Two;
            return count == 3 ? PlayersCountOnFlop.Three : PlayersCountOnFlop.FourOrMore;
        }
    }
}
