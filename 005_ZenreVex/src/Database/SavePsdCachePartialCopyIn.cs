using System;
using System.Linq;
using ZenreVex.DataModel;

namespace ZenreVex.Database
{
	/// <summary>
	/// Adds partial statistics, built from new hands only, to the players' saved statistics.
	/// </summary>
	public class SavePsdCachePartialCopyIn : IDisposable
	{
		private readonly PsdFromDatabaseProvider _provider = new PsdFromDatabaseProvider();

		public void Write(PlayerStatisticsData psd)
		{
			var saved = _provider.GetPsd(psd.Player);
			if (saved == null)
			{
				PsdSaveHelper.OverridePsdData(psd);
				return;
			}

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
			PsdSaveHelper.OverridePsdData(saved);
		}

		public void Dispose()
		{
		}
	}
}
