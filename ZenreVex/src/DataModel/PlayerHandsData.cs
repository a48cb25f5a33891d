using System.Collections.Generic;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
	/// <summary>
	/// What a player's statistics keep per hand: the report row of each hand and the cash
	/// winnings summed over them.
	/// </summary>
	public class PlayerHandsData
	{
		public NicknameRoom Player;
		public List<ReportHandData> ReportHandDatas = new List<ReportHandData>();
		public WinningsSummary WinningsSummary = new WinningsSummary();
	}

	public class WinningsSummary
	{
		public WinGraphVector CashWinData = new WinGraphVector();
		public TournamentsWinData TournamentsWinData = new TournamentsWinData();
	}
}
