using System.Collections.Generic;
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    /// <summary>
    /// One row of a winnings report: the group's title (a game type, a room, a stack size range)
    /// and the results of the hands in it.
    /// </summary>
    public class WinningsReportRow
    {
        public object Title { get; set; }
        public string TitleText { get; set; }
        public int HandsCount => Hands.Count;
        public double AmountWonInBb { get; set; }
        public double BbPer100 => HandsCount == 0 ? 0 : AmountWonInBb * 100 / HandsCount;
        public int BigWinsCount { get; set; }
        public int BigLossesCount { get; set; }
        public List<ReportHandData> Hands { get; } = new List<ReportHandData>();
    }
}
