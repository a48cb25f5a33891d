using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Npgsql;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
	/// <summary>
	/// The tournaments met in hands, by tournament id; new ones are kept until saved.
	/// </summary>
	public class TournamentInfoRepository
	{
		private readonly Dictionary<long, TournamentInfo> _tournaments = new Dictionary<long, TournamentInfo>();
		private readonly List<TournamentInfo> _unsaved = new List<TournamentInfo>();
		/// <summary>
		/// Completes when the first Load ends, even if it throws, so callers of
		/// WaitUntilLoadedAsync never wait on a failed load.
		/// </summary>
		private readonly TaskCompletionSource<bool> _loaded = new TaskCompletionSource<bool>();

		public bool IsLoading { get; private set; }

		public void Load()
		{
			IsLoading = true;
			try
			{
				var tournaments = "SELECT info FROM tournaments".ExecuteQuery(dr => JsonConvert.DeserializeObject<TournamentInfo>(dr.GetString(0))).ToList();
				// The query runs outside the lock. Loaded rows replace entries with the same id
				// and are never queued for saving.
				lock (_tournaments)
					foreach (var tournament in tournaments)
						_tournaments[tournament.TournamentId] = tournament;
			}
			finally
			{
				IsLoading = false;
				_loaded.TrySetResult(true);
			}
		}

		public Task WaitUntilLoadedAsync()
		{
			return _loaded.Task;
		}

		/// <summary>
		/// Null for a tournament not met.
		/// </summary>
		public TournamentInfo Get(long tournamentId)
		{
			lock (_tournaments)
				return _tournaments.TryGetValue(tournamentId, out var result) ? result : null;
		}

		public void Add(TournamentInfo tournament)
		{
			lock (_tournaments)
				if (!_tournaments.ContainsKey(tournament.TournamentId))
				{
					_tournaments[tournament.TournamentId] = tournament;
					_unsaved.Add(tournament);
				}
		}

		/// <summary>
		/// Writes the tournaments added since the last save.
		/// </summary>
		public void Save()
		{
			List<TournamentInfo> toSave;
			lock (_tournaments)
			{
				// Copying and clearing under the lock sends tournaments added during the inserts
				// to the next save.
				toSave = _unsaved.ToList();
				_unsaved.Clear();
			}

			foreach (var tournament in toSave)
				"INSERT INTO tournaments (tournament_id, room_id, info) VALUES (@id, @room, @info) ON CONFLICT DO NOTHING"
					.ExecuteNonQuery(new NpgsqlParameter("id", tournament.TournamentId), new NpgsqlParameter("room", (int) tournament.Room), new NpgsqlParameter("info", JsonConvert.SerializeObject(tournament)));
		}
	}
}
