using System.Collections.Generic;
using System.Linq;
using Common;
using Npgsql;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Database
{
	public static class HandsFromDatabaseExtensions
	{
		/// <summary>
		/// Reads the hand histories with these ids from the program's database (ConnectionProvider) and
		/// parses them, with the registered reg helper when withRegs and the configured game types when
		/// withGameTypes; histories that don't parse are skipped.
		/// </summary>
		public static IEnumerable<Hand> ToHandsFromDatabase(this IEnumerable<int> handIds, bool withRegs, bool withGameTypes)
		{
			var handsSet = new HandsSet { HandsIds = handIds.Distinct().ToList() };
			if (handsSet.HandsIds.Count == 0)
				yield break;

			var regHelper = withRegs ? Workflow.Get<IRegHelper>() : null;
			var gameTypes = withGameTypes ? ConfigGameTypes.I.GameTypes : null;
			using (var connection = ConnectionProvider.GetConnection())
			using (var command = new NpgsqlCommand(handsSet.GetHandsQuery(), connection))
			{
				connection.Open();
				using (var reader = command.ExecuteReader())
					while (reader.Read())
					{
						var hand = Hand.FromHandHistory(reader.GetString(2), regHelper, gameTypes, (Poker.Rooms)reader.GetInt32(1), false);
						if (hand == null)
							continue;
						hand.IdInDatabase = reader.GetInt32(0);
						yield return hand;
					}
			}
		}
	}
}
