using System.Collections.Generic;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
	/// <summary>
	/// The players' base stats by nickname and room.
	/// </summary>
	public class PlayersBaseStatsRepository
	{
		private readonly Dictionary<NicknameRoom, BaseStats> _baseStats = new Dictionary<NicknameRoom, BaseStats>();

		/// <summary>
		/// Null for a player with no base stats.
		/// </summary>
		public BaseStats Get(string nickname, Rooms room)
		{
			lock (_baseStats)
				return _baseStats.TryGetValue(nickname.ToNicknameRoom(room), out var result) ? result : null;
		}
	}
}
