using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Database.Repository;
using ZenreVex.Expressions.Custom;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// The two build steps of a range report: finding the players it covers and calculating its stats over their hands.
    /// </summary>
    public static class RangeReportBuildHelper
    {
        /// <summary>
        /// Hands are built from the database 1000 ids at a time rather than all at once.
        /// </summary>
        private const int HandsInChunk = 1000;

        /// <summary>
        /// The players of the database that meet the report's room, alias, colour marker, reg/fish, base stats and
        /// expression criteria; the expression is evaluated with the player's statistics of the report's game type.
        /// </summary>
        public static IEnumerable<NicknameRoom> FindPlayers(RangeReport report, CancellationToken cancellationToken, IRangeReportBuildObserver observer)
        {
            // An iterator: nothing runs until enumerated, and cancellation ends the sequence
            // quietly instead of throwing.
            var regHelper = Workflow.Get<IRegHelper>();
            var baseStats = Workflow.Get<PlayersBaseStatsRepository>();
            var colorMarkers = Workflow.Get<ColorMarkersRepository>();
            var alias = report.AliasId.GetEntity<PlayerAlias>();
            var psdProvider = new PsdFromDatabaseProvider { IgnoreReportData = true, PsdProtoModel = PlayerStatisticsData.RangeReseachTypeModel };
            var gameType = ConfigGameTypes.I.FindGameType(report.GameTypeOptionId);
            foreach (var player in Workflow.Get<PlayersRepository>().GetAllPlayers().Select(x => x.Player))
            {
                if (cancellationToken.IsCancellationRequested)
                    yield break;

                // Counted before any criterion, so the processed count reaches the total player
                // count even when few are found.
                observer?.OnFindingPlayerProcessed();
                // A null room, null alias and empty colour marker id each mean no restriction.
                if (report.Room != null && player.Room != report.Room)
                    continue;
                if (alias != null && !alias.Players.Contains(player))
                    continue;
                // A player with no colour marker, or no marker repository at all, fails this test.
                if (report.ColorMarkerId != Guid.Empty && colorMarkers?.Get(player)?.ColorMarker.Id != report.ColorMarkerId)
                    continue;
                // With both reg and fish set, every player passes. Without a reg helper this
                // criterion is ignored.
                if ((report.IsReg || report.IsFish) && regHelper != null)
                {
                    var isReg = regHelper.IsReg(player.Nickname, player.Room, gameType);
                    if (!(report.IsReg && isReg || report.IsFish && !isReg))
                        continue;
                }
                if (report.BaseStatsRange != null && !report.BaseStatsRange.HitsAll && !report.BaseStatsRange.Hits(baseStats?.Get(player.Nickname, player.Room)))
                    continue;
                // Only an exact true keeps the player; false, null or a failed evaluation excludes
                // it.
                if (!string.IsNullOrWhiteSpace(report.Expression) && !(ExpressionHelper.TryEvaluate(report.Expression, psdProvider.GetPsd(player)?.GetGameTypeDataFull(gameType.Id)) is true))
                    continue;

                observer?.OnPlayerFound();
                yield return player;
            }
        }

        /// <summary>
        /// Tests every hand of the game type in the database against the filters for each player in it
        /// (only the given players unless hitsAllPlayers) and sums the results.
        /// </summary>
        public static GameTypeStatData CalculateStats(List<Filter> filters, bool hitsAllPlayers, HashSet<NicknameRoom> players, IRangeReportBuildObserver observer, GameTypeOption gameType, CancellationToken cancellationToken)
        {
            var result = new GameTypeStatData();
            // All ids are read first, in ascending order, so the total is known for progress and
            // chunks split by position.
            var handIds = "SELECT hh_id FROM handhistory ORDER BY hh_id".ExecuteQuery(dr => dr.GetInt32(0)).ToList();
            if (observer != null)
                observer.HandsToProcess = handIds.Count;
            observer?.OnCalculatingStatsStarted();

            // Cancellation is checked per chunk and per hand, and the partial result is returned.
            for (int i = 0; i < handIds.Count && !cancellationToken.IsCancellationRequested; i += HandsInChunk)
            {
                foreach (var hand in handIds.Skip(i).Take(HandsInChunk).ToHandsFromDatabase(true, true))
                {
                    if (cancellationToken.IsCancellationRequested)
                        break;
                    // Counted before the game type test, so skipped hands still move progress
                    // toward HandsToProcess.
                    if (observer != null)
                        observer.HandsProcessed++;
                    if (!gameType.GameType.Hits(hand))
                        continue;

                    foreach (var player in hand.Players.Where(x => !x.IsSittingOut))
                    {
                        // A null player set, or hitsAllPlayers, counts every seated player.
                        if (!hitsAllPlayers && players != null && !players.Contains(player.Nickname.ToNicknameRoom(hand.Room)))
                            continue;

                        // Counts player-hands: one hand with six matching seated players adds 6.
                        result.HandsCount++;
                        foreach (var filter in filters)
                        {
                            var checkData = BuildStatsHelper.GetCheckFilterData(hand, player, filter);
                            var statData = result.GetStatData(filter.Id);
                            // A filter's StatData is created on first use, keyed by its id cast to
                            // ushort.
                            if (statData == null)
                                result.FilterStatDatas.Add((statData = new StatData()).ToFsd((ushort)filter.Id));
                            statData.Update(checkData);
                            if (checkData.HitCaseOpp.Opp)
                                observer?.OnStatCaseOppsFound(checkData.HitCaseOpp.Case ? 1 : 0, 1);
                        }
                    }
                }
            }

            observer?.OnCalculatingStatsCompleted();
            return result;
        }
    }
}
