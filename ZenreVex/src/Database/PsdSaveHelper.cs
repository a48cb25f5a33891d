using Common;
using Npgsql;
using NpgsqlTypes;
using ZenreVex.DataModel;

namespace ZenreVex.Database
{
	/// <summary>
	/// Writes a player's statistics and report rows over the saved ones.
	/// </summary>
	public static class PsdSaveHelper
	{
		/// <summary>
		/// Both columns replace what is saved for the player, with no merging, unlike
		/// SavePsdCachePartialCopyIn.
		/// </summary>
		public static void OverridePsdData(PlayerStatisticsData psd)
		{
			@"INSERT INTO player_stats (room_id, nickname, data, report_data) VALUES (@room, @nickname, @data, @report)
ON CONFLICT (room_id, nickname) DO UPDATE SET data = excluded.data, report_data = excluded.report_data"
				.ExecuteNonQuery(
					new NpgsqlParameter("room", (int) psd.Player.Room),
					new NpgsqlParameter("nickname", psd.Player.Nickname),
					new NpgsqlParameter("data", NpgsqlDbType.Bytea) { Value = psd.SerializeToBytes() },
					new NpgsqlParameter("report", NpgsqlDbType.Bytea) { Value = psd.HandsData.ReportHandDatas.SerializeToBytes() });
		}
	}
}
