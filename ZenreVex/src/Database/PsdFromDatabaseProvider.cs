using System.Collections.Generic;
using System.IO;
using System.Linq;
using Npgsql;
using ProtoBuf;
using ProtoBuf.Meta;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
	/// <summary>
	/// Reads a player's saved statistics, and unless told not to, his report rows.
	/// </summary>
	public class PsdFromDatabaseProvider
	{
		public bool IgnoreReportData;
		public TypeModel PsdProtoModel;

		/// <summary>
		/// Null for a player with no saved statistics.
		/// </summary>
		public PlayerStatisticsData GetPsd(NicknameRoom player)
		{
			return "SELECT data, report_data FROM player_stats WHERE room_id = @room AND nickname = @nickname"
				.ExecuteQuery(dr => Read(dr), null, new NpgsqlParameter("room", (int) player.Room), new NpgsqlParameter("nickname", player.Nickname))
				.FirstOrDefault();
		}

		private PlayerStatisticsData Read(NpgsqlDataReader dr)
		{
			PlayerStatisticsData psd;
			using (var stream = new MemoryStream((byte[]) dr[0]))
				psd = (PsdProtoModel ?? RuntimeTypeModel.Default).Deserialize<PlayerStatisticsData>(stream);

			if (IgnoreReportData || dr.IsDBNull(1))
				return psd;

			psd.HandsData = ReadHandsData(psd.Player, (byte[]) dr[1]);
			return psd;
		}

		/// <summary>
		/// The player's report rows as saved, with the winnings summed over them.
		/// </summary>
		public static PlayerHandsData ReadHandsData(NicknameRoom player, byte[] reportData)
		{
			var result = new PlayerHandsData { Player = player };
			using (var stream = new MemoryStream(reportData))
				result.ReportHandDatas = Serializer.Deserialize<List<ReportHandData>>(stream);
			// The cash winnings are the sum of the cash hands' rows.
			foreach (var data in result.ReportHandDatas.Where(x => !x.IsTourney))
				result.WinningsSummary.CashWinData += data;
			result.WinningsSummary.TournamentsWinData.HandsCount = result.ReportHandDatas.Count(x => x.IsTourney);
			return result;
		}
	}
}
