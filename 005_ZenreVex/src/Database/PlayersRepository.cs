using System.Collections.Generic;
using System.Linq;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
	/// <summary>
	/// The players of the database and its count of cash and tournament hands, loaded once.
	/// </summary>
	public class PlayersRepository
	{
		private List<PlayerHandsData> _players = new List<PlayerHandsData>();

		public bool IsLoaded { get; private set; }

		public int CashHandsCount { get; private set; }

		public int TourneyHandsCount { get; private set; }

		public bool CashHandsMoreThanTournaments => CashHandsCount > TourneyHandsCount;

		public int PlayersCount => GetPlayersCount();

		public void Load()
		{
			var players = "SELECT room_id, nickname FROM players"
				.ExecuteQuery(dr => new PlayerHandsData { Player = dr.GetString(1).ToNicknameRoom((Rooms) dr.GetInt32(0)) })
				.ToList();
			var counts = "SELECT count(*) FILTER (WHERE NOT is_tourney), count(*) FILTER (WHERE is_tourney) FROM handhistory"
				.ExecuteQuery(dr => new[] { (int) dr.GetInt64(0), (int) dr.GetInt64(1) })
				.First();

			lock (this)
			{
				_players = players;
				CashHandsCount = counts[0];
				TourneyHandsCount = counts[1];
				IsLoaded = true;
			}
		}

		public int GetPlayersCount()
		{
			lock (this)
				return _players.Count;
		}

		public List<PlayerHandsData> GetAllPlayers()
		{
			lock (this)
				return _players.ToList();
		}
	}
}
