using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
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
		private readonly HashSet<NicknameRoom> _stored = new HashSet<NicknameRoom>();
		private readonly HashSet<NicknameRoom> _changed = new HashSet<NicknameRoom>();

		public bool IsLoaded { get; private set; }

		/// <summary>
		/// Null for a player with no base stats.
		/// </summary>
		public BaseStats Get(string nickname, Rooms room)
		{
			lock (_baseStats)
				return _baseStats.TryGetValue(nickname.ToNicknameRoom(room), out var result) ? result : null;
		}

		public void LoadInBackground()
		{
			Task.Run(() =>
			{
				var players = "SELECT room_id, nickname, vpip_cases, pfr_cases, vpip_opps, limp_cases, limp_opps, hands FROM players"
					.ExecuteQuery(dr => new Player
					{
						Room = (Rooms) dr.GetInt32(0),
						Nickname = dr.GetString(1),
						BaseStats = new BaseStats { VpipCases = dr.GetInt32(2), PfrCases = dr.GetInt32(3), VpipOpps = dr.GetInt32(4), LimpCases = dr.GetInt32(5), LimpOpps = dr.GetInt32(6), Hands = dr.GetInt32(7) }
					}).ToList();

				lock (_baseStats)
					foreach (var player in players)
					{
						_stored.Add(player.NicknameRoom);
						// Counts added before the load finished are kept on top of the stored ones.
						if (_baseStats.TryGetValue(player.NicknameRoom, out var stats))
							Add(stats, player.BaseStats);
						else
							_baseStats[player.NicknameRoom] = player.BaseStats;
					}
				IsLoaded = true;
			});
		}

		/// <summary>
		/// Adds one hand's counts of the player.
		/// </summary>
		public void UpdateBaseStats(Player player, Rooms room)
		{
			var key = player.Nickname.ToNicknameRoom(room);
			lock (_baseStats)
			{
				if (!_baseStats.TryGetValue(key, out var stats))
					_baseStats[key] = stats = new BaseStats();
				Add(stats, player.BaseStats);
				_changed.Add(key);
			}
		}

		/// <summary>
		/// Writes the changed players: new ones are inserted, stored ones updated.
		/// </summary>
		public void FlushChanges()
		{
			var insert = new InsertPlayersCash();
			var update = new UpdatePlayersCash();
			lock (_baseStats)
			{
				foreach (var key in _changed)
				{
					var player = new Player { Nickname = key.Nickname, Room = key.Room, BaseStats = _baseStats[key] };
					if (_stored.Add(key))
						insert.Add(player);
					else
						update.Add(player);
				}
				_changed.Clear();
			}
			insert.Execute();
			update.Execute();
		}

		private static void Add(BaseStats stats, BaseStats hand)
		{
			stats.VpipCases += hand.VpipCases;
			stats.VpipOpps += hand.VpipOpps;
			stats.PfrCases += hand.PfrCases;
			stats.LimpCases += hand.LimpCases;
			stats.LimpOpps += hand.LimpOpps;
			stats.Hands += hand.Hands;
		}
	}
}
