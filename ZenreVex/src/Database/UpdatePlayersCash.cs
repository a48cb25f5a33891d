/*
 * Collects players and builds a single PostgreSQL UPDATE ... FROM (VALUES ...) statement that
 * overwrites the base-stat columns of rows matched by room id and nickname. Add passes each player
 * to the base class and also records it in a set. Execute does nothing when the set is empty;
 * otherwise it runs the base execution and then clears the set.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ZenreVex.DataModel;
using Common;
using System.Runtime.CompilerServices;

namespace ZenreVex.Database {
	public class UpdatePlayersCash : InsertPlayersCash
	{
		/// <summary>
		/// The set holds each player once, however many times Add is called with that player.
		/// </summary>
		HashSet<Player> addedPlayers = new HashSet<Player>();


		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Add(Player player)
		{
			base.Add(player);
			if (!addedPlayers.Contains(player))
			{
				addedPlayers.Add(player);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void GetBulkStr(Player player)
		{
			
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Execute()
		{
			// With no players added, the statement would have an empty VALUES list, so nothing is
			// run.
			if (addedPlayers.Count > 0)
			{
				base.Execute();
				addedPlayers.Clear();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string GetQuery() {
			StringBuilder sql = new StringBuilder();

			sql.Append(@"
UPDATE players SET
vpip_cases =insvalues.vpip_cases,
pfr_cases = insvalues.pfr_cases,
vpip_opps = insvalues.vpip_opps,
limp_cases = insvalues.limp_cases,
limp_opps = insvalues.limp_opps,
hands = insvalues.hands
FROM( VALUES
");
			// Only the first row is written without a leading comma; for two players the result is
			// "\n(r,'n',...),\n(r,'n',...)".
			bool rowWritten = false;

			foreach (Player elem in addedPlayers)
			{
				if (rowWritten)
				{
					sql.Append(",\n(");
				}
				else
				{
					sql.Append("\n(");
					rowWritten = true;
				}
				// The room enum is written as its integer value to match room_id.
				sql.Append((Int32) (elem.Room));
				sql.Append(",'");
				// The nickname is passed through ReplacePgChars before it goes inside the single
				// quotes.
				sql.Append(elem.Nickname.ReplacePgChars());
				sql.Append("',");
				sql.Append(elem.BaseStats.VpipCases);
				sql.Append(",");
				sql.Append(elem.BaseStats.PfrCases);
				sql.Append(",");
				sql.Append(elem.BaseStats.VpipOpps);
				sql.Append(",");
				sql.Append(elem.BaseStats.LimpCases);
				sql.Append(",");
				sql.Append(elem.BaseStats.LimpOpps);
				sql.Append(",");
				sql.Append(elem.BaseStats.Hands);
				sql.Append(")");
			}

			// The alias columns follow the order in which values were appended, and players with
			// no matching row are left unchanged.
			sql.Append(@") as insvalues (room_id, nickname, vpip_cases, pfr_cases, vpip_opps,limp_cases, limp_opps, hands)
WHERE 
players.room_id = insvalues.room_id AND players.nickname = insvalues.nickname");

			return sql.ToString();
		}

	}
}
