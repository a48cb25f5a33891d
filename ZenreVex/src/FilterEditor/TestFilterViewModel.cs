using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Common;
using Npgsql;
using ZenreVex.Database;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
	/// <summary>
	/// Tests a filter on the hands of the database, newest first: each run of FindMoreHandsCommand
	/// checks the next batch of hands and adds those in which a player hits the filter.
	/// </summary>
	public class TestFilterViewModel : ObservableObject
	{
		private const int BatchSize = 1000;

		private int _lastHandId = int.MaxValue;

		public TestFilterViewModel(Filter filter)
		{
			Filter = filter;
			FindMoreHandsCommand = new RelayCommand(FindMoreHands);
		}

		public Filter Filter { get; }

		public ObservableCollection<HandHitedTest> HitedHands { get; } = new ObservableCollection<HandHitedTest>();

		public RelayCommand FindMoreHandsCommand { get; }

		private void FindMoreHands()
		{
			var ids = new List<int>();
			using (var connection = ConnectionProvider.GetConnection())
			using (var command = new NpgsqlCommand("SELECT hh_id FROM handhistory WHERE hh_id < @last ORDER BY hh_id DESC LIMIT @count", connection))
			{
				command.Parameters.AddWithValue("last", _lastHandId);
				command.Parameters.AddWithValue("count", BatchSize);
				connection.Open();
				using (var reader = command.ExecuteReader())
					while (reader.Read())
						ids.Add(reader.GetInt32(0));
			}
			if (ids.Count == 0)
				return;
			_lastHandId = ids.Min();
			foreach (var hand in ids.ToHandsFromDatabase(true, true).OrderByDescending(x => x.IdInDatabase))
			{
				var player = hand.Players.FirstOrDefault(x => Filter.Check(hand, x, out _).Case);
				if (player != null)
					HitedHands.Add(new HandHitedTest(hand, player.Nickname));
			}
		}
	}
}
