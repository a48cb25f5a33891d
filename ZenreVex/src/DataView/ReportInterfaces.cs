using ZenreVex.DataModel;
using ZenreVex.DataView.Reports;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Picks the report row a hand falls into; the group object is the row's title.
    /// </summary>
    public interface IReportGroupPolicy
    {
        object GetGroup(ReportHandData reportHandData);
    }

    /// <summary>
    /// Tells the big wins and big losses among a player's hands.
    /// </summary>
    public interface IBigPotPolicy
    {
        bool IsBigWin(ReportHandData reportHandData);
        bool IsBigLoss(ReportHandData reportHandData);
    }

    /// <summary>
    /// Turns the report row titles it can convert into text.
    /// </summary>
    public interface IReportRowTitleConverter
    {
        bool CanConvert(object rowTitle);
        string Convert(object rowTitle);
    }

    /// <summary>
    /// Told when the report filters' state changes, so it can be stored.
    /// </summary>
    public interface IReportFiltersStateChangedObserver
    {
        void OnReportFiltersStateChanged(ReportFiltersStateInfo state, bool isFilterChanged);
    }
}
