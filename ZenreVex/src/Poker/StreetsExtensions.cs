/*
 * Converts Streets to and from short codes, full names, neighbouring streets, the Street type,
 * hand stage and an index. Each member is a standalone switch or expression with no shared state.
 */
namespace ZenreVex.Poker
{
	using JalriVo;
	using System;

	public static class StreetsExtensions
	{
		/// <summary>
		/// Matching is exact and case-sensitive, so null, "f" or any other string falls to the
		/// default and throws.
		/// </summary>
		public static Streets ToStreet(this string streetStr)
		{
			switch (streetStr)
			{
				case "F":
					return Streets.Flop;
				case "T":
					return Streets.Turn;
				case "R":
					return Streets.River;
				case "PF":
					return Streets.Preflop;
				default:
					throw new ArgumentException(string.Format("Can't convert \"{0}\" to Street", streetStr));
			}
		}

		public static string ToShortAbbr(this Streets street)
		{
			switch (street)
			{
				case Streets.Preflop:
					return "PF";
				case Streets.Flop:
					return "F";
				case Streets.Turn:
					return "T";
				case Streets.River:
					return "R";
				default:
					throw new NotImplementedException();
			}
		}

		public static string ToLongAbbr(this Streets street)
		{
			switch (street)
			{
				case Streets.Preflop:
					return "Preflop";
				case Streets.Flop:
					return "Flop";
				case Streets.Turn:
					return "Turn";
				case Streets.River:
					return "River";
				default:
					// Unlike its sibling methods, this returns null for an unhandled value instead
					// of throwing.
					return null;
			}
		}

		/// <summary>
		/// Returns null after River, which ends a walk forward through the streets; PreviousStreet
		/// does the same before Preflop.
		/// </summary>
		public static Streets? NextStreet(this Streets street)
		{
			switch (street)
			{
				case Streets.Preflop:
					return Streets.Flop;
				case Streets.Flop:
					return Streets.Turn;
				case Streets.Turn:
					return Streets.River;
				case Streets.River:
					return null;
				default:
					throw new NotImplementedException();
			}
		}

		public static Streets? PreviousStreet(this Streets street)
		{
			switch (street)
			{
				case Streets.Preflop:
					return null;
				case Streets.Flop:
					return Streets.Preflop;
				case Streets.Turn:
					return Streets.Flop;
				case Streets.River:
					return Streets.Turn;
				default:
					throw new InvalidOperationException();
			}
		}

		public static Streets ToStreets(this Street street)
		{
			switch (street)
			{
				case Street.Preflop:
					return Streets.Preflop;
				case Street.Flop:
					return Streets.Flop;
				case Street.Turn:
					return Streets.Turn;
				case Street.River:
					return Streets.River;
				default:
					throw new InvalidOperationException();
			}
		}

		public static HandStage ToHandStage(this Streets street)
		{
			// Any value other than Preflop maps to Postflop, including values outside the four
			// named streets.
			return street == Streets.Preflop ? HandStage.Preflop : HandStage.Postflop;
		}

		public static int GetStreetIndex(this Streets street)
		{
			// Preflop is fixed at 0, and every other street is its numeric value minus 2.
			return street == Streets.Preflop ? 0 : (int)street - 2;
		}
	}
}
