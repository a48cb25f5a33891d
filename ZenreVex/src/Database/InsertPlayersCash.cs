using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using Npgsql;
using ZenreVex.DataModel;

namespace ZenreVex.Database
{
	/// <summary>
	/// Collects players and writes them to the players table in one statement; players already
	/// stored are left as they are.
	/// </summary>
	public class InsertPlayersCash
	{
		private readonly StringBuilder _rows = new StringBuilder();
		private readonly List<NpgsqlParameter> _parameters = new List<NpgsqlParameter>();

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void Add(Player player)
		{
			GetBulkStr(player);
		}

		/// <summary>
		/// Adds the player's row, its values as parameters.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void GetBulkStr(Player player)
		{
			var values = new object[] { (int) player.Room, player.Nickname, player.BaseStats.VpipCases, player.BaseStats.PfrCases, player.BaseStats.VpipOpps, player.BaseStats.LimpCases, player.BaseStats.LimpOpps, player.BaseStats.Hands };
			_rows.Append(_rows.Length == 0 ? "\n(" : ",\n(");
			for (var i = 0; i < values.Length; i++)
			{
				var name = "p" + _parameters.Count;
				_parameters.Add(new NpgsqlParameter(name, values[i]));
				_rows.Append(i == 0 ? "@" : ",@").Append(name);
			}
			_rows.Append(")");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void Execute()
		{
			var query = GetQuery();
			if (query != null)
				query.ExecuteNonQuery(_parameters.ToArray());
			_rows.Clear();
			_parameters.Clear();
		}

		/// <summary>
		/// Null when no row was added.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual string GetQuery()
		{
			if (_rows.Length == 0)
				return null;

			return "INSERT INTO players (room_id, nickname, vpip_cases, pfr_cases, vpip_opps, limp_cases, limp_opps, hands) VALUES"
				+ _rows + "\nON CONFLICT (room_id, nickname) DO NOTHING";
		}
	}
}
