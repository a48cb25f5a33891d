using System;
using System.Collections.Generic;
using Common;

namespace ZenreVex.Hud
{
	/// <summary>
	/// The table window of each game started at a live table, as DynamicNewHandReceived tells.
	/// </summary>
	public class TableByGamenumberProvider
	{
		private readonly Dictionary<long, IntPtr> _tables = new Dictionary<long, IntPtr>();

		public TableByGamenumberProvider()
		{
			Workflow.EventAggregator.GetEvent<DynamicNewHandReceived>().Subscribe(x =>
			{
				lock (_tables)
					_tables[x.GameNumber] = x.TableHwnd;
			});
		}

		/// <summary>
		/// Null when no game with this number was started.
		/// </summary>
		public IntPtr? GetTableHwnd(long gameNumber)
		{
			lock (_tables)
				return _tables.TryGetValue(gameNumber, out var hwnd) ? hwnd : (IntPtr?)null;
		}
	}
}
