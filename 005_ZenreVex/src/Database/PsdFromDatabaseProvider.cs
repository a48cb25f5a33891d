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

			using (var stream = new MemoryStream((byte[]) dr[1]))
				psd.HandsData.ReportHandDatas = Serializer.Deserialize<List<ReportHandData>>(stream);
			// The cash winnings are the sum of the cash hands' rows.
			foreach (var data in psd.HandsData.ReportHandDatas.Where(x => !x.IsTourney))
				psd.HandsData.WinningsSummary.CashWinData += data;
			psd.HandsData.WinningsSummary.TournamentsWinData.HandsCount = psd.HandsData.ReportHandDatas.Count(x => x.IsTourney);
			return psd;
		}
	}
}
