using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
	/// <summary>
	/// Gives a player's statistics.
	/// </summary>
	public interface IPlayerStatisticsDataProvider
	{
		PlayerStatisticsData GetPsd(NicknameRoom player);
	}
}
