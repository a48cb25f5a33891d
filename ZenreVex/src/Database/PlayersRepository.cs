using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common;
using ZenreVex.DataModel;
using ZenreVex.Import;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
	/// <summary>
	/// The players of the database with the winnings the players list filters and sorts on, and the
	/// counts of cash and tournament hands. Loaded at start and after each manual import; once
	/// loaded, auto-imported hands keep it up to date.
	/// </summary>
	public class PlayersRepository
	{
		private Dictionary<NicknameRoom, PlayerHandsData> _players = new Dictionary<NicknameRoom, PlayerHandsData>();
		private int _newPlayersCount;

		public PlayersRepository()
		{
			Workflow.EventAggregator.GetEvent<PsdChanged>().Subscribe(OnPsdChanged);
			Workflow.EventAggregator.GetEvent<HandAutoImported>().Subscribe(OnHandAutoImported);
			Workflow.EventAggregator.GetEvent<ManualImportStopped>().Subscribe(_ => Task.Factory.StartNew(Load));
		}

		public bool IsLoaded { get; private set; }

		public int CashHandsCount { get; private set; }

		public int TourneyHandsCount { get; private set; }

		public bool CashHandsMoreThanTournaments => CashHandsCount > TourneyHandsCount;

		public int PlayersCount => GetPlayersCount();

		public void Load()
		{
			var players = @"SELECT p.room_id, p.nickname, s.report_data FROM players p
LEFT JOIN player_stats s ON s.room_id = p.room_id AND s.nickname = p.nickname"
				.ExecuteQuery(dr => ToListData(dr.GetString(1).ToNicknameRoom((Rooms) dr.GetInt32(0)), dr.IsDBNull(2) ? null : (byte[]) dr[2]))
				.ToDictionary(x => x.Player);
			var counts = "SELECT count(*) FILTER (WHERE NOT is_tourney), count(*) FILTER (WHERE is_tourney) FROM handhistory"
				.ExecuteQuery(dr => new[] { (int) dr.GetInt64(0), (int) dr.GetInt64(1) })
				.First();

			lock (this)
			{
				_players = players;
				_newPlayersCount = 0;
				CashHandsCount = counts[0];
				TourneyHandsCount = counts[1];
				IsLoaded = true;
			}
			Workflow.EventAggregator.GetEvent<PlayersUpdated>().Publish(this);
		}

		public int GetPlayersCount()
		{
			lock (this)
				return _players.Count;
		}

		public List<PlayerHandsData> GetAllPlayers()
		{
			lock (this)
				return _players.Values.ToList();
		}

		/// <summary>
		/// The list keeps only the winnings of the player's hands, not their report rows.
		/// </summary>
		private static PlayerHandsData ToListData(NicknameRoom player, byte[] reportData)
		{
			var summary = reportData == null ? new WinningsSummary() : PsdFromDatabaseProvider.ReadHandsData(player, reportData).WinningsSummary;
			return new PlayerHandsData { Player = player, WinningsSummary = summary };
		}

		/// <summary>
		/// The player takes the winnings of his cached statistics, which the next hands go on adding to.
		/// </summary>
		private void OnPsdChanged(PsdChangedEventArgs args)
		{
			var psd = IsLoaded ? Workflow.Get<PsdCache>()?.GetPsd(args.Player) : null;
			if (psd == null)
				return;

			var data = new PlayerHandsData { Player = args.Player, WinningsSummary = psd.HandsData.WinningsSummary };
			lock (this)
			{
				if (!_players.ContainsKey(args.Player))
					_newPlayersCount++;
				_players[args.Player] = data;
			}
			Workflow.EventAggregator.GetEvent<NewProcessedHandAdded>().Publish(data);
		}

		/// <summary>
		/// Comes after the hand's players changed, so the players it brought are told of here.
		/// </summary>
		private void OnHandAutoImported(Hand hand)
		{
			if (!IsLoaded)
				return;

			int newPlayersCount;
			lock (this)
			{
				if (hand.IsTourney)
					TourneyHandsCount++;
				else
					CashHandsCount++;
				newPlayersCount = _newPlayersCount;
				_newPlayersCount = 0;
			}
			if (newPlayersCount > 0)
				Workflow.EventAggregator.GetEvent<NewPlayersAdded>().Publish(newPlayersCount);
			Workflow.EventAggregator.GetEvent<HandsProcessed>().Publish(1);
		}
	}
}
