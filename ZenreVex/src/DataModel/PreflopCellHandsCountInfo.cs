/*
 * Pairs a preflop range cell with the number of hands that fell into it; HasHands is true only for
 * a positive count.
 */
using ZenreVex.Poker.Entities;

namespace ZenreVex.DataModel
{
	public class PreflopCellHandsCountInfo
	{
		public int HandsCount;
		public PreflopRangeCellHoldem Cell;

		public bool HasHands => HandsCount > 0;
		private readonly double weightedHandsCount;

		public double WeightedHandsCount => weightedHandsCount;

		public override string ToString()
		{
return string.Format("{0}: {1}", Cell, HandsCount);
		}
	}
}
