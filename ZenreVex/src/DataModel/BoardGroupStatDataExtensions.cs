using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.DataModel
{
	public static class BoardGroupStatDataExtensions
	{
		/// <summary>
		/// The first item that matches, else a new item of the board group, added to the list.
		/// </summary>
		public static BoardGroupStatData GetOrCreate(this List<BoardGroupStatData> list, Func<BoardGroupStatData, bool> predicate, ushort boardGroupId)
		{
			var result = list.FirstOrDefault(predicate);
			if (result == null)
				list.Add(result = new BoardGroupStatData { BoardGroupId = boardGroupId });
			return result;
		}
	}
}
