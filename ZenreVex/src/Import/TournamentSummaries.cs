using System;
using System.Linq;
using System.Threading;
using Common;
using Npgsql;
using NpgsqlTypes;
using ZenreVex.Database;
using ZenreVex.ParseAndProcess.Entities;
using ZenreVex.Poker;

namespace ZenreVex.Import
{
    /// <summary>
    /// A tournament summary with the text it was read from, as it is saved.
    /// </summary>
    public class TournamentSummarySaveData
    {
        public readonly TournamentSummaryParseData Summary;
        public readonly string Content;

        public TournamentSummarySaveData(TournamentSummaryParseData summary, string content)
        {
            Summary = summary;
            Content = content;
        }
    }

    /// <summary>
    /// Tells whether a tournament's summary is already in the database.
    /// </summary>
    public class TournamentSummaryDuplicatesService
    {
        public bool IsImported(long tournamentId, Rooms room)
        {
            return "SELECT count(*) FROM tournament_summaries WHERE tournament_id = @id AND room_id = @room"
                .ExecuteQuery(dr => dr.GetInt64(0), null, new NpgsqlParameter("id", tournamentId), new NpgsqlParameter("room", (int) room))
                .First() > 0;
        }
    }

    /// <summary>
    /// Writes tournament summaries through one COPY, under an import number; they are stored once
    /// the writer is disposed.
    /// </summary>
    public class SaveTournamentSummaryCopyIn : IDisposable
    {
        private readonly int _importNumber;
        private readonly NpgsqlConnection _connection;
        private readonly NpgsqlBinaryImporter _importer;

        public SaveTournamentSummaryCopyIn(int importNumber)
        {
            _importNumber = importNumber;
            _connection = ConnectionProvider.GetConnection();
            _connection.Open();
            _importer = _connection.BeginBinaryImport("COPY tournament_summaries (tournament_id, room_id, import_number, summary) FROM STDIN (FORMAT BINARY)");
        }

        public void Write(TournamentSummarySaveData data)
        {
            _importer.StartRow();
            _importer.Write(data.Summary.TournamentId, NpgsqlDbType.Bigint);
            _importer.Write((int) data.Summary.Room, NpgsqlDbType.Integer);
            _importer.Write(_importNumber, NpgsqlDbType.Integer);
            _importer.Write(data.Content, NpgsqlDbType.Text);
        }

        public void Dispose()
        {
            using (_connection)
            using (_importer)
                _importer.Complete();
        }
    }

    /// <summary>
    /// Counts the tournament summaries saved but not yet counted in the statistics.
    /// </summary>
    public class UnbuiltTournamentSummariesProvider
    {
        private int _summariesCount;

        public void IncrementSummariesCount(int count)
        {
            Interlocked.Add(ref _summariesCount, count);
        }
    }

    /// <summary>
    /// Counts imported tournament summaries in the statistics.
    /// </summary>
    public static class TournamentSummariesImportHelper
    {
        /// <summary>
        /// Marks the summary processed; an auto-imported one is no longer counted as unbuilt.
        /// </summary>
        public static void ImportSingleSummary(TournamentSummaryParseData summary, bool isAutoImport)
        {
            if (Workflow.Get<ProcessedSummariesProvider>()?.Add(summary.TournamentId, summary.Room) == true && isAutoImport)
                Workflow.Get<UnbuiltTournamentSummariesProvider>()?.IncrementSummariesCount(-1);
        }
    }
}
