/*
 * Plain data holder for one graph interval: a date, a hand count, and integer totals of net,
 * non-showdown and showdown winnings and all-in EV, each repeated in big blinds.
 */
namespace ZenreVex.DataModel
{
	using System;

	public class GraphIntervalData
	{
		public DateTime Date;
	
		public int HandsCount { get; set; }

		public int AmountWon { get; set; }
		public int AmountWonWithoutSD { get; set; }
		public int AmountWonOnSD { get; set; }
		public int AllInEv { get; set; }

		public int AmountWonInBB { get; set; }
		public int AmountWonWithoutSDInBB { get; set; }
		public int AmountWonOnSDInBB { get; set; }
		public int AllInEvInBB { get; set; }
	}
}
