namespace ZenreVex.DataView
{
    /// <summary>
    /// One row of a winnings report: the group's title (a game type, a room, a stack size range)
    /// and the results of the hands in it.
    /// </summary>
    public class WinningsReportRow
    {
        public object Title;
        public int HandsCount;
        public double AmountWonInBb;
        public int BigWinsCount;
        public int BigLossesCount;
    }
}
