using System.Collections.Generic;

namespace ZenreVex.DataModel
{
	/// <summary>
	/// What a player's reports are built from: the statistics, tournament summaries and one record per tournament hand.
	/// </summary>
	public class PlayerReportData
	{
		public PlayerStatisticsData Psd;
		public PlayerTournamentSummaries Summaries;
		public List<ReportHandData> TourneysDatas = new List<ReportHandData>();
	}
}
