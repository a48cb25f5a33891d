/*
 * Storage contract for range reports keyed by integer report id: saves, deletes and reads headers
 * or data, and clears all report data.
 */
using System.Collections.Generic;

namespace ZenreVex.RangeResearch
{
    public interface IRangeResearchDbService
    {
        void SaveReport(RangeReportResult result);

        RangeReportResultData GetReportData(int reportId, int gameTypeOptionId, IReportLoadingObserver observer);

        bool HasData(int reportId);

        void DeleteReport(int reportId);

        RangeReportResultHeader GetReportHeader(int reportId);

        IEnumerable<RangeReportResultHeader> GetAllReportHeaders();

        void ClearReportsData();

        void SaveReportHeader(RangeReportResultHeader header);
    }
    /// <summary>
    /// Passed to GetReportData; its single callback signals that a player's data has loaded.
    /// </summary>
    public interface IReportLoadingObserver
    {
        void OnPlayerDataLoaded();
    }
}
