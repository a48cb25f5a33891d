/*
 * Builds the data for a range report. The stored copy is removed, the players matching the report
 * are collected, and then statistics are produced in one of three ways. With stats to calculate
 * they are computed for the found players; a custom filter or popup report without stats gets
 * empty data; any other report loads each found player's stored data. Progress goes to an optional
 * observer. Each build replaces the single result field, and the async variant only runs the same
 * build in a task.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Gurock.SmartInspect;
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.RangeResearch
{
    public class RangeReportBuilder
    {
        private readonly IRangeReportBuildObserver observer;

        private RangeReportResultData rangeReportResultData;

        public RangeReportBuilder(IRangeReportBuildObserver observer)
        {
            this.observer = observer;
        }

        public async Task<RangeReportResultData> BuildReportAsync(RangeReport report, CancellationToken cancellationToken)
        {
            // The token is not given to StartNew, so it stops only the work inside BuildReport,
            // not the start of the task.
            return await Task.Factory.StartNew(() => BuildReport(report, cancellationToken));
        }

        public RangeReportResultData BuildReport(RangeReport report, CancellationToken cancellationToken)
        {
            if (report == null)
                throw new ArgumentNullException(nameof(report));

            // Any earlier stored result for this report is removed before rebuilding, through the
            // service registered in Workflow.
            Workflow.Get<IRangeResearchDbService>().DeleteReport(report.Id);

            rangeReportResultData = new RangeReportResultData();

            // An unknown game type option skips all work, and the caller gets a fresh result with
            // no players found.
            if (ConfigGameTypes.I.FindGameType(report.GameTypeOptionId) != null)
            {
                observer?.OnFindingPlayersStarted();
                foreach (var nicknameRoom in RangeReportBuildHelper.FindPlayers(report, cancellationToken, observer).EnumerateCatch(LogSessions.RangeResearch))
                {
                    // On cancellation the loop keeps enumerating but stops adding players, so the
                    // list holds only those found before the request.
                    if (cancellationToken.IsCancellationRequested)
                        continue;

                    rangeReportResultData.FoundPlayers.Add(nicknameRoom);
                }

                observer?.OnFindingPlayersCompleted();

                if (report.HasStatsToCalculate)
                {
                    // When the report hits all players, null is passed instead of the set of found
                    // players.
                    rangeReportResultData.Data = RangeReportBuildHelper.CalculateStats(report.StatsToCalculate.ToList(), report.HitsAllPlayers(), report.HitsAllPlayers() ? null : rangeReportResultData.FoundPlayers.ToHashSet(), observer, ConfigGameTypes.I.GetGameTypeOrThrow(report.GameTypeOptionId), cancellationToken);
                }
                else if (report.IsCustomFilterReport || report.IsCustomPopupReport)
                {
                    rangeReportResultData.Data = new GameTypeStatData();
                    LogSessions.RangeResearch.LogWarning("Trying to build range research report for custom popup without any stat in it.");
                }
                else
                {
                    observer?.OnLoadingDataStarted();
                    rangeReportResultData.Data = new RangeResearchDbServiceOnlyPlayers().GetReportData(rangeReportResultData.FoundPlayers, observer, report.GameTypeOptionId, cancellationToken);
                    observer?.OnLoadingDataCompleted();
                }
            }
            else
            {
                LogSessions.RangeResearch.LogErrorUnqiue("GameTypeOption not found in RangeReportBuilder.BuildReport");
            }

            return rangeReportResultData;
        }
    }
}
