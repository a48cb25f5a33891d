namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// A built range report: its header (what was built, when, counts) and its data.
    /// </summary>
    public class RangeReportResult
    {
        public RangeReportResultHeader Header;
        public RangeReportResultData Data;
    }
}
