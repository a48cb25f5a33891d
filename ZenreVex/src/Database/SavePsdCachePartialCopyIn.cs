using System;
using System.Linq;
using Common;
using Npgsql;
using NpgsqlTypes;
using ZenreVex.DataModel;

namespace ZenreVex.Database
{
	/// <summary>
	/// Adds partial statistics, built from new hands only, to the players' saved statistics. The
	/// summed rows go through one COPY and replace the saved ones, all in one transaction, once the
	/// writer is disposed.
	/// </summary>
	public class SavePsdCachePartialCopyIn : IDisposable
	{
		private readonly PsdFromDatabaseProvider _provider = new PsdFromDatabaseProvider();
		private readonly NpgsqlConnection _connection;
		private readonly NpgsqlTransaction _transaction;
		private readonly NpgsqlBinaryImporter _importer;

		public SavePsdCachePartialCopyIn()
		{
			_connection = ConnectionProvider.GetConnection();
			_connection.Open();
			_transaction = _connection.BeginTransaction();
			// COPY cannot upsert, so rows land in this temp table and are merged in Dispose. ON
			// COMMIT DROP removes the table with the transaction.
			using (var command = new NpgsqlCommand("CREATE TEMP TABLE player_stats_partial (LIKE player_stats) ON COMMIT DROP", _connection, _transaction))
				command.ExecuteNonQuery();
			_importer = _connection.BeginBinaryImport("COPY player_stats_partial (room_id, nickname, data, report_data) FROM STDIN (FORMAT BINARY)");
		}

		/// <summary>
		/// Each player once per writer.
		/// </summary>
		public void Write(PlayerStatisticsData psd)
		{
			// Game type data are summed. Tournament summaries are added only for ids not already
			// saved. Report rows are appended.
			var saved = _provider.GetPsd(psd.Player);
			if (saved != null)
			{
				foreach (var data in psd.GameTypeStatDatas)
				{
					var existing = saved.GameTypeStatDatas.FirstOrDefault(x => x.Key.Equals(data.Key));
					if (existing == null)
						saved.GameTypeStatDatas.Add(data);
					else
						existing.AddData(data);
				}
				saved.TournamentSummaries.Summaries.AddRange(psd.TournamentSummaries.Summaries.Where(x => saved.TournamentSummaries.GetSummary(x.TournamentId) == null));
				saved.HandsData.ReportHandDatas.AddRange(psd.HandsData.ReportHandDatas);
				// The row written holds the full totals, not only the new hands.
				psd = saved;
			}

			// A second row for the same player makes the final upsert fail, since ON CONFLICT
			// cannot change a row twice in one command.
			_importer.StartRow();
			_importer.Write((int) psd.Player.Room, NpgsqlDbType.Integer);
			_importer.Write(psd.Player.Nickname, NpgsqlDbType.Text);
			_importer.Write(psd.SerializeToBytes(), NpgsqlDbType.Bytea);
			_importer.Write(psd.HandsData.ReportHandDatas.SerializeToBytes(), NpgsqlDbType.Bytea);
		}

		public void Dispose()
		{
			using (_connection)
			using (_transaction)
			{
				// The COPY must be completed before the connection can run the INSERT.
				using (_importer)
					_importer.Complete();
				using (var command = new NpgsqlCommand(@"INSERT INTO player_stats (room_id, nickname, data, report_data) SELECT room_id, nickname, data, report_data FROM player_stats_partial
ON CONFLICT (room_id, nickname) DO UPDATE SET data = excluded.data, report_data = excluded.report_data", _connection, _transaction))
					command.ExecuteNonQuery();
				// Nothing reaches player_stats before this commit. An exception before it leaves
				// the transaction uncommitted.
				_transaction.Commit();
			}
		}
	}
}
