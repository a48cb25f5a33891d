using ZenreVex.DataModel;

namespace ZenreVex.DataView.Reports.Policies
{
    /// <summary>
    /// Groups hands by game type (ReportGameType): limit, blinds, table size, fast-fold and cap.
    /// </summary>
    public class ResultsReportPolicy : IReportGroupPolicy
    {
        public object GetGroup(ReportHandData reportHandData)
        {
            return ReportGameType.FromReportHandData(reportHandData);
        }
    }
}
