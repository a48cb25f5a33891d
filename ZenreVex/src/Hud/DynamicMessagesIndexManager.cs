using System;
using System.Collections.Generic;

namespace ZenreVex.Hud
{
	public class DynamicMessagesIndexManager
	{
		/// <summary>
		/// Static and not locked, so counts are shared process-wide and grow with every table
		/// handle seen.
		/// </summary>
		private static readonly Dictionary<IntPtr, int>
			_indexesOnTables = new Dictionary<IntPtr, int>(); //IntPtr - table with which messages is associated with, int - message serial number

		/// <summary>
		/// Counts messages per table starting at 1; the first call for a handle returns 1, the next
		/// 2.
		/// </summary>
		public static int GetIndexOnTable(IntPtr tableHwnd)
		{
			if (!_indexesOnTables.ContainsKey(tableHwnd))
			{
				_indexesOnTables.Add(tableHwnd, 1);
				return 1;
			}

			_indexesOnTables[tableHwnd]++;
			return _indexesOnTables[tableHwnd];
		}
	}
}
