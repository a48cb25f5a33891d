/*
 * Orders player tournament summaries by start date, then by tournament id when the dates are
 * equal, and throws on null arguments.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace ZenreVex.DataModel
{
	public class PlayerTournamentSummaryComparer : IComparer<PlayerTournamentSummary>
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public int Compare(PlayerTournamentSummary x, PlayerTournamentSummary y)
		{
			// Null is rejected outright instead of being sorted first or last.
			if (x == null)
			{
				throw new ArgumentNullException("x");
			}
			if (y == null)
			{
				throw new ArgumentNullException("y");
			}
			if (x.DateStart != y.DateStart)
			{
				return x.DateStart.CompareTo(y.DateStart);
			}
			return x.TournamentId.CompareTo(y.TournamentId);
		}
	}
}
