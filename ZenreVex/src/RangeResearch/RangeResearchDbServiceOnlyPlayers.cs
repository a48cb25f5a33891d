/*
 * Stores and loads range report results in a PostgreSQL reports table keyed by report id. Each row
 * holds a serialized header and, for smaller results, a serialized data cell. Large results are
 * split and written as large objects whose ids live in the header, so reading and deleting first
 * fetch the header to learn which storage form was used. Saving deletes the previous row and its
 * large objects first. The class also merges per-player game-type data for the report builder, and
 * it can clear stored data while keeping the headers.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Threading;

using Npgsql;

using Gurock.SmartInspect;

using Common;

using ZenreVex.Poker;
using ZenreVex.DataModel;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.Common;
using ZenreVex.Mutations;

namespace ZenreVex.RangeResearch
{
    public class RangeResearchDbServiceOnlyPlayers : IRangeResearchDbService
    {
        public const int MaxHandsToStoreAsBytea = 50000000; //edge of save mode
        public const int ChunksCountToSplitLargeObject = 20;

        public void SaveReport(RangeReportResult result)
        {
            if (result == null)
                throw new ArgumentNullException(nameof(result));

            // Deleting first lets the INSERT below run with no existing row for this id, and it
            // frees any large objects left by an earlier save.
            DeleteReport(result.Header.Report.Id);

            LogSessions.RangeResearch.EnterMethod(nameof(SaveReport));
            Stopwatch sw = Stopwatch.StartNew();

            // The large-object path needs data present, at least MaxHandsToStoreAsBytea hands, and
            // at least one filter stat data to split. For example, 60,000,000 hands with no
            // filters still go to the bytea cell.
            if (result.Data.Data != null && result.Data.Data.HandsCount >= MaxHandsToStoreAsBytea && result.Data.Data.FilterStatDatas.Count > 0)
            {
                LogSessions.RangeResearch.LogMessage($"Saving report data as large object, hands={result.Data.Data?.HandsCount}");

                // The flag and ids are set before the header is serialized, so GetReportData and
                // DeleteReport can find the pieces. In this case the row gets no data cell.
                result.Header.IsSavedAsLargeObjects = true;
                // The data is cut into 50 pieces however many hands it holds: 100 filters give
                // 2 per piece.
                int chunksCount = 50;
                // Each piece is written as its own large object, and its id is kept in order for
                // reassembly by FromSplittedData.
                result.Header.LargeObjectIds = result.Data.SplitOn(Math.Max(1, result.Data.Data.FilterStatDatas.Count / chunksCount))
                    .Select(x => PgDatabaseHelper.SerializeLargeObect(x))
                    .ToList();

                string.Format("INSERT INTO reports(report_id, header) VALUES({0}, :header)", result.Header.Report.Id)
                    .ExecuteNonQuery(new NpgsqlParameter("header", NpgsqlTypes.NpgsqlDbType.Bytea) { Value = result.Header.SerializeToBytes() });

                sw.Stop();
                LogSessions.RangeResearch.LogMessage($"Report saved for {sw.Elapsed}");
            }
            else
            {
                LogSessions.RangeResearch.LogMessage($"Saving report data as bytea cell, hands={result.Data.Data?.HandsCount}");

                // Clearing the ids stops a header that was saved before as large objects from
                // listing ids that DeleteReport already removed.
                result.Header.IsSavedAsLargeObjects = false;
                result.Header.LargeObjectIds = null;

                string.Format("INSERT INTO reports(report_id, header, data) VALUES({0}, :header, :data)", result.Header.Report.Id)
                .ExecuteNonQuery(
                    new NpgsqlParameter("header", NpgsqlTypes.NpgsqlDbType.Bytea) { Value = result.Header.SerializeToBytes() },
                    new NpgsqlParameter("data", NpgsqlTypes.NpgsqlDbType.Bytea) { Value = result.Data.SerializeToBytes() }
                );

                sw.Stop();
                LogSessions.RangeResearch.LogMessage($"Report saved for {sw.Elapsed}");
            }

            LogSessions.RangeResearch.LeaveMethod(nameof(SaveReport));
        }

        /// <summary>
        /// Returns null when no header row exists or the large objects fail to load; the observer is
        /// told of each piece of data read; gameTypeOptionId is not used here.
        /// </summary>
        public RangeReportResultData GetReportData(int reportId, int gameTypeOptionId, IReportLoadingObserver observer)
        {
            var header = GetReportHeader(reportId);
            if (header == null)
                return null;

            if (header.IsSavedAsLargeObjects)
            {
                try
                {
                    // Every piece is loaded before the parts are joined. Any failure in loading or
                    // joining is logged and yields null.
                    return RangeReportResultData.FromSplittedData(header.LargeObjectIds.ToList(id => PgDatabaseHelper.DeserializeLargeObject<RangeReportResultData>(id).With(x => observer?.OnPlayerDataLoaded())));
                }
                catch (Exception ex)
                {
                    LogSessions.RangeResearch.LogExceptionUnique("in RangeResearchDb.GetReportData", ex);
                    return null;
                }
            }
            else
            {
                // The bytea cell holds the whole result, so it is read back in a single query.
                return string.Format(@"SELECT data FROM reports WHERE report_id = {0}", reportId)
                    .ExecuteQuery(dr => ((byte[])dr[0]).Deserialize<RangeReportResultData>())
                    .FirstOrDefault()
                    .With(x => observer?.OnPlayerDataLoaded());
            }
        }

        public GameTypeStatData GetReportData(IEnumerable<NicknameRoom> players, IRangeReportBuildObserver observer, int gameTypeOptionId, CancellationToken cancellationToken)
        {
            // Merges the game-type data of the given players into one GameTypeStatData. Players
            // with no stored data, or no data for the game type, add nothing. Cancellation stops
            // early and returns what has been merged so far.
            GameTypeStatData finalGameTypeStatData = new GameTypeStatData();

            PsdFromDatabaseProvider psdProvider = new PsdFromDatabaseProvider()
            {
                IgnoreReportData = true,
                PsdProtoModel = PlayerStatisticsData.RangeReseachTypeModel
            };

            foreach (var nicknameRoom in players)
            {
                if (cancellationToken.IsCancellationRequested)
                    break;

                var playerStatisticsData = psdProvider.GetPsd(nicknameRoom);
                if (playerStatisticsData != null)
                {
                    var finalPsd = playerStatisticsData.GetGameTypeDataFull(gameTypeOptionId);
                    if (finalPsd != null)
                        finalGameTypeStatData.AddData(finalPsd);
                }

                // The observer hears of each player handled, whether or not data was added.
                observer?.OnPlayersDataLoaded();
            }

            return finalGameTypeStatData;
        }

        public bool HasData(int reportId)
        {
            // True only when the query's integer result is 1, meaning a row for the id exists.
            int nRows = string.Format(@"SELECT 1 FROM reports WHERE report_id = {0}", reportId)
                .ExecuteInt();

            return nRows == 1;
        }

        public void DeleteReport(int reportId)
        {
            var header = GetReportHeader(reportId);
            // Large objects are removed while the header that holds their ids can still be read. A
            // failure there is logged, and the row is deleted anyway.
            if (header != null && header.IsSavedAsLargeObjects)
            {
                try
                {
                    header.LargeObjectIds?.ForEach(PgDatabaseHelper.DeleteLargeObject);
                }
                catch (Exception ex)
                {
                    LogSessions.RangeResearch.LogExceptionUnique("in RangeResearchDb.DeleteReport", ex);
                }
            }

            string.Format(@"DELETE FROM reports WHERE report_id = {0}", reportId)
              .ExecuteNonQuery();
        }

        public IEnumerable<RangeReportResultHeader> GetAllReportHeaders()
        {
            return "SELECT header FROM reports"
                .ExecuteQuery(dr => ((byte[])dr[0]).Deserialize<RangeReportResultHeader>());
        }

        /// <summary>
        /// Clears the data of every stored report header and saves the headers back
        /// </summary>
        public void ClearReportsData()
        {
            foreach (var reportHeader in GetAllReportHeaders())
            {
                reportHeader.ClearData();
                // The header is written back by an UPDATE, so the data column and any large
                // objects are left untouched.
                SaveReportHeader(reportHeader);
            }
        }

        public RangeReportResultHeader GetReportHeader(int reportId)
        {
            return string.Format(@"SELECT header FROM reports WHERE report_id = {0}", reportId)
                .ExecuteQuery(dr => ((byte[])dr[0]).Deserialize<RangeReportResultHeader>())
                .FirstOrDefault();
        }

        public void SaveReportHeader(RangeReportResultHeader header)
        {
            // Only the header column is rewritten, and when there is no row for the id nothing is
            // stored.
            string.Format("UPDATE reports SET header = :header WHERE report_id = {0}", header.Report.Id)
                .ExecuteNonQuery(new NpgsqlParameter("header", NpgsqlTypes.NpgsqlDbType.Bytea) { Value = header.SerializeToBytes() }
            );
        }
    }
}
