using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
	/// <summary>
	/// The statistics of a player or of an alias's players, for the reports and sessions windows.
	/// </summary>
	public static class AliasHelper
	{
		/// <summary>
		/// One player's statistics as stored; for several players, their hands together in date
		/// order. Null when none of them has statistics.
		/// </summary>
		public static Task<PlayerStatisticsData> GetPlayersPsdAsync(List<NicknameRoom> players)
		{
			return Task.Run(() =>
			{
				var provider = Workflow.GetOrThrow<PsdCache>();
				var psds = players.Select(x => provider.GetPsd(x)).Where(x => x != null).ToList();
				if (psds.Count <= 1)
					return psds.FirstOrDefault();
				var result = new PlayerStatisticsData();
				result.HandsData.ReportHandDatas = psds.SelectMany(x => x.HandsData.ReportHandDatas).OrderBy(x => x.Date).ToList();
				return result;
			});
		}
	}
}
