using System.Collections.Generic;

namespace ZenreVex.DataModel
{
	/// <summary>
	/// What a player's statistics keep per hand: the report row of each hand and the cash
	/// winnings summed over them.
	/// </summary>
	public class PlayerHandsData
	{
		public List<ReportHandData> ReportHandDatas = new List<ReportHandData>();
		public WinningsSummary WinningsSummary = new WinningsSummary();
	}

	public class WinningsSummary
	{
		public WinGraphVector CashWinData;
	}
}
