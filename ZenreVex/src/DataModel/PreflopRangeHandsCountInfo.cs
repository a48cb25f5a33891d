/*
 * Summarises a list of per-cell hand counts once, at construction, into an average weighted count
 * and an emptiness flag, both exposed as read-only values.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ZenreVex.DataModel
{
	public class PreflopRangeHandsCountInfo
	{
		private readonly bool isEmpty;
		private readonly double averageWeightedCellCount;
		public List<PreflopCellHandsCountInfo> Cells;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PreflopRangeHandsCountInfo(List<PreflopCellHandsCountInfo> cells)
		{
			Cells = cells;
			// Sums the weighted counts of cells with hands but divides by the count of all cells,
			// so empty cells pull the average down: weights 4 and 2 over 3 cells give 2. An empty
			// list divides 0 by 0 and yields NaN.
			this.averageWeightedCellCount = (from x in cells
			where x.HasHands
			select x).Sum((PreflopCellHandsCountInfo x) => x.WeightedHandsCount) / (double)cells.Count;
			// All returns true for an empty list, so no cells counts as empty.
			this.isEmpty = cells.All((PreflopCellHandsCountInfo x) => !x.HasHands);
		}

		public bool IsEmpty => isEmpty;

		public double AverageWeightedCellCount => averageWeightedCellCount;
	}
}
