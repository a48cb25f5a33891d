using System.Collections.Generic;
using ZenreVex.DataModel.Statistics;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
	/// <summary>
	/// The tests of one player's hand against every filter.
	/// </summary>
	public class PlayerCheckData
	{
		public NicknameRoom Player;
		public List<CheckFilterData> CheckDatas = new List<CheckFilterData>();
	}
}
