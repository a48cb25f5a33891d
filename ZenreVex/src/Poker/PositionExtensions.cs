namespace ZenreVex.Poker
{
	using System;
	using System.Linq;
	using global::Common;
	using ZenreVex.Common;

	public static class PositionExtensions
	{
		/// <summary>
		/// The combined masks are compile-time flag unions; they are used with Intersect and
		/// Overlaps to test a seat against a group.
		/// </summary>
		public const Positions AllPositions = Positions.Straddle | Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB;
		public const Positions AllPositionsExceptStraddle = Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB;
		public const Positions EarlyPositions = Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2;
		public const Positions Blinds = Positions.Straddle | Positions.SB | Positions.BB;

		public const Positions BtnCo = Positions.CO | Positions.BTN;
		public const Positions AllExceptBB = Positions.Straddle | Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB;

		/// <summary>
		/// Matching ignores case, and Straddle is accepted only as its full word. Any other text,
		/// including MP3 or an empty string, throws.
		/// </summary>
		public static Positions ToPosition(this string str)
		{
			switch (str.ToUpper())
			{
				case "UTG":
					return Positions.UTG;
				case "UTG1":
					return Positions.UTG1;
				case "UTG2":
					return Positions.UTG2;
				case "MP":
					return Positions.MP;
				case "MP1":
					return Positions.MP1;
				case "MP2":
					return Positions.MP2;
				case "CO":
					return Positions.CO;
				case "BTN":
					return Positions.BTN;
				case "SB":
					return Positions.SB;
				case "BB":
					return Positions.BB;
				case "STRADDLE":
					return Positions.Straddle;
			}

			throw new ArgumentException("ToPosition: " + str);
		}

		/// <summary>
		/// Counts the seats from this one to the button. A straddle counts as 7, the same as UTG.
		/// Combined flags and Empty throw.
		/// </summary>
		public static int DistanceToBtn(this Positions pos)
		{
			switch (pos)
			{
				case Positions.MP1:
					return 3;
				case Positions.UTG:
				case Positions.Straddle:
					return 7;
				case Positions.UTG1:
					return 6;
				case Positions.MP2:
					return 2;
			}

			// Only BB, SB, CO and BTN are looked for on this side, so their enum values are
			// expected to be no greater than CO.
			if (pos <= Positions.CO)
			{
				switch (pos)
				{
					case Positions.BB:
						return 8;
					case Positions.SB:
						return 9;
					case Positions.CO:
						return 1;
					case Positions.BTN:
						return 0;
				}
			}
			else
			{
				switch (pos)
				{
					case Positions.UTG2:
						return 5;
					case Positions.MP:
						return 4;
				}
			}
			throw new NotImplementedException();
		}

		public static string ToPosAbbr(this Positions pos)
		{
			switch (pos)
			{
				case Positions.UTG:
					return "UTG";
				case Positions.UTG1:
					return "UTG1";
				case Positions.UTG2:
					return "UTG2";
				case Positions.MP:
					return "MP";
				case Positions.MP1:
					return "MP1";
				case Positions.MP2:
					return "MP2";
				case Positions.CO:
					return "CO";
				case Positions.BTN:
					return "BTN";
				case Positions.SB:
					return "SB";
				case Positions.BB:
					return "BB";
				case Positions.Straddle:
					return "Straddle";

			}

			return null;
		}

		/// <summary>
		/// At six seats or fewer, MP2 is labelled MP and MP1 is labelled UTG. Every other seat
		/// keeps its usual label.
		/// </summary>
		public static string ToPosAbbr(this Positions pos, int tableSize)
		{
			if (tableSize <= 6)
			{
				switch (pos)
				{
					case Positions.MP2:
						return "MP";
					case Positions.MP1:
						return "UTG";
				}
			}

			return pos.ToPosAbbr();
		}

		/// <summary>
		/// Moves one bit up to the next seat. When hasStraddle is set, the seat at bit tableSize-2
		/// hands over to Straddle. Anything above bit tableSize-1 wraps to BB.
		/// </summary>
		public static Positions GetNextPosition(this Positions pos, int tableSize, bool hasStraddle)
		{
			if (hasStraddle)
			{
				if ((int)pos == 1 << (tableSize - 2))
					return Positions.Straddle;
			}

			var val = (int)pos << 1;

			if (val > 1 << (tableSize - 1))
			{
				return Positions.BB;
			}

			return (Positions)val;
		}

		/// <summary>
		/// Heads-up, only the SB is in position. With a straddle, the straddler is ahead only of
		/// the blinds, and every other seat except the blinds is ahead of the straddler.
		/// </summary>
		public static bool IsInPosition(this Positions pos, Positions herosPos, int activePlayersCount, bool hasStraddle)
		{
			if (hasStraddle)
			{
				if (pos == Positions.Straddle)
					return herosPos == Positions.BB || herosPos == Positions.SB;

				if (herosPos == Positions.Straddle)
					return pos != Positions.BB && pos != Positions.SB;
			}

			if (activePlayersCount == 2)
				return pos == Positions.SB;

			if (pos == Positions.Empty)
				return false;

			// for hero pos - empty
			if (herosPos == Positions.Empty)
				return false;

			switch (pos)
			{
				case Positions.BB:
					return herosPos == Positions.SB;

				case Positions.SB:
					return false;

				default:
					// Here a lower enum value means acting later. A hero in the blinds is out of
					// position to every seat that reaches this line.
					return pos < herosPos || herosPos <= Positions.SB;
			}
		}

		/// <summary>
		/// Preflop, the straddle acts last, so it is in position against every seat.
		/// </summary>
		public static bool IsInPositionPreflop(this Positions pos, Positions heroPos, bool HasStraddle)
		{
			if (HasStraddle)
			{
				if (pos == Positions.Straddle)
					return true;

				if (heroPos == Positions.Straddle)
					return false;
			}

			return pos < heroPos;
		}

		public static bool Intersect(this Positions pos1, Positions pos2)
		{
			if (pos1 == Positions.Empty || pos2 == Positions.Empty)
				return false;

			return (pos1 & pos2) > 0;
		}

		public static bool Overlaps(this Positions pos1, Positions pos2)
		{
			// True when every flag of pos2 is already set in pos1.
			return (pos1 | pos2) == pos1;
		}

		public static string GetDescription(this Positions pos)
		{
			string ret;
			// сокращаем UTG, UTG1, UTG2, MP, MP1 до 'UTG-MP1'
			const Positions early = Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1;

			// Only when all five early seats are present are they collapsed into a single range
			// label. Those five bits are then cleared so they are not listed a second time.
			if ((pos & early) == early)
			{
				ret = "UTG-MP1,";
				pos = pos ^ early;
			}
			else
				ret = null;

			// Walks bits 10 down to 0, so labels come out from the highest enum value to the
			// lowest.
			for (int i = 10; i >= 0; i--)
			{
				if((((int)pos) & (1 << i)) > 0)
					ret += ((Positions)(1 << i)).ToPosAbbr() + ",";
			}

			return ret.CutLastChar();
		}

		/// <summary>
		/// Flags are sorted from high to low, and runs of neighbouring bits are joined. For
		/// example, bits 8, 4 and 2 become "A-C", while a pair such as 8 and 4 stays "A,B".
		/// </summary>
		public static string ToStringRepresentation(this Positions positions)
		{
			var flagsList = positions.GetFlags().ToList();
			if (flagsList.Count == 0)
				return null;

			if (flagsList.Count == 1)
				return positions.ToString();

			string retStr = null;

			flagsList.SortBy(x => -(int)x);
			var last = flagsList.Last();

			var startPos = flagsList.First();
			var endPos = startPos;

			// A run continues while each flag is exactly half of the previous one. The last flag
			// is held back so it can be joined to the final run or added alone.
			foreach (var pos in flagsList.NotEqual(startPos))
			{
				if (pos == last) // last element processed separaley
					break;

				if ((int)endPos / (int)pos == 2)
				{
					endPos = pos;
					continue;
				}

				retStr += (retStr != null ? "," : "") + FormatRun(startPos, endPos);
				startPos = pos;
				endPos = pos;
			}

			retStr += retStr != null ? "," : "";

			if ((int)endPos / (int)last == 2)
			{
				retStr += FormatRun(startPos, last);
				return retStr;
			}

			retStr += FormatRun(startPos, endPos);

			return retStr + "," + last;
		}

		/// <summary>
		/// Two neighbouring flags are joined with a comma, and a longer run with a dash.
		/// </summary>
		private static string FormatRun(Positions first, Positions last)
		{
			if (first == last)
				return first.ToString();

			return $"{first}" + ((int)first / (int)last == 2 ? "," : "-") + $"{last}";
		}


		/// <summary>
		/// The seat index moves down by delta and wraps only once, so delta must lie between
		/// -playersCount and playersCount. With a straddle, the straddle takes index -1, and both
		/// -1 and playersCount-1 map back to Straddle.
		/// </summary>
		public static Positions GetPositionShifted(this Positions pos, int delta, int playersCount, bool hasStraddle)
		{
			if (!hasStraddle)
			{
				var i = pos.GetPositionIndex() - delta;

				if (i < 0)
					i += playersCount;
				else if (i > playersCount - 1)
					i -= playersCount;

				return (Positions)(1 << i);
			}

			var delta2 = (pos == Positions.Straddle ? -1 : pos.GetPositionIndex()) - delta;

			if (delta2 < -1)
				delta2 += playersCount;
			else if (delta2 > playersCount - 1)
				delta2 -= playersCount;

			return delta2 == -1 || delta2 == playersCount - 1 ? Positions.Straddle : (Positions)(1 << delta2);
		}

		/// <summary>
		/// Base-2 logarithm of the value, so a single flag gives its bit number. For combined flags
		/// the highest set bit decides.
		/// </summary>
		public static int GetPositionIndex(this Positions pos)
		{
			return (int)Math.Log((int)pos, 2);
		}
	}
}
