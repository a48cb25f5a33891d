/*
 * Holds small data holders for statistics: action profit figures, a running profit total with a
 * hand count, preflop range groups that gather hand ids along with an intersecting range, and a
 * tournament type descriptor. TournamentType is built from a TournamentInfo, renders itself as a
 * readable label, and defines a sort order over its fields.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using ProtoBuf;
using Common;
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.Model;
using ZenreVex.Poker;
using ZenreVex.Poker.Entities;

namespace ZenreVex.DataModel
{
	public class ActionProfitData
	{
		public double ActionProfit;
		public double Dispersion;
		public List<double> ProfitByHands;
	}

	public class ActionProfitHandCount
	{
		public double TotalActionProfit;
		public int HandsCount;
		/// <summary>
		/// Plain double division: with zero hands this gives NaN or infinity rather than an
		/// exception.
		/// </summary>
		public double ActionProfitAverage => TotalActionProfit / (double)HandsCount;

		/// <summary>
		/// Returns the same instance, so calls can be chained or used inline, e.g. as an aggregate
		/// accumulator.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ActionProfitHandCount Increment(double actionProfit)
		{
			TotalActionProfit += actionProfit;
			HandsCount++;
			return this;
		}
	}

	/// <summary>
	/// Collects the hands of one preflop range group; each added hand marks its preflop hand number
	/// in IntersectionRange and appends its id or ids.
	/// </summary>
	public class PreflopRangeGroupData
	{
		private List<int> handIds;

		public PreflopRangeGroup Group;
		public PreflopRangeHoldem IntersectionRange;

		public List<int> HandIds
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.handIds;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.handIds = value;
			}
		}

		/// <summary>
		/// Counts hand ids, not distinct preflop hand numbers; the list overload can add many ids
		/// for one number.
		/// </summary>
		public int HandsCount => HandIds.Count;

		public PreflopRangeGroupData(PreflopRangeGroup group)
		{
			Group = group;
			HandIds = new List<int>();
			IntersectionRange = new PreflopRangeHoldem();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddPreflopHand(int handNumber, int handId)
		{
			IntersectionRange.AddHandNumber(handNumber);
			HandIds.Add(handId);
		}

		/// <summary>
		/// Adds every id in the list under a single preflop hand number.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddPreflopHand(int preflopHandNumber, List<int> handIds)
		{
			IntersectionRange.AddHandNumber(preflopHandNumber);
			HandIds.AddRange(handIds);
		}
	}

	public struct TournamentType : IComparable<TournamentType>, IHasCurrency
	{
		private Currencies currency;
		public Rooms Room;
		public bool IsMTT;
		public int TableSize;
		public double? BuyIn;
		public double? Rake;

		public Currencies Currency
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.currency;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.currency = value;
			}
		}

		public bool HasBounty;
		public bool IsDoubleOrNothing;
		/// <summary>
		/// Derived rather than stored: true only for PartyPoker with three seats.
		/// </summary>
		public bool IsSpinNGo => Room == Rooms.PartyPoker && TableSize == 3;

		public bool IsOmaha;
		public bool IsLimit;

		public string UniqueTournamentName;

		/// <summary>
		/// Null info throws. BuyIn keeps buy-in minus rake, and only when both are known: buy-in 10
		/// with rake 1 stores 9. A missing IsMtt counts as not MTT.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static TournamentType FromTournamentInfo(TournamentInfo info)
		{
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}
			return new TournamentType
			{
				Room = info.Room,
				IsMTT = (info.IsMtt ?? false),
				BuyIn = ((info.BuyIn == null || info.Rake == null) ? null : new double?(info.BuyIn.Value - info.Rake.Value)),
				Rake = ((info.Rake == null) ? null : new double?(info.Rake.Value)),
				Currency = info.Currency,
				IsDoubleOrNothing = info.IsDoubleOrNothing,
				HasBounty = info.HasBounty,
				IsLimit = info.IsLimit,
				IsOmaha = info.IsOmaha,
				TableSize = info.TableSize,
				UniqueTournamentName = info.UniqueTournamentName
			};
		}

		/// <summary>
		/// Builds the label from buy-in, rake, either the unique name or MTT/STT, game tags and
		/// seat count. For example, a known non-Points buy-in with positive rake, no unique name,
		/// not MTT and six seats gives abbreviation, buy-in, "+", abbreviation, rake, then " STT,
		/// 6max".
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			string str;
			if (!BuyIn.HasValue)
			{
				str = Properties.Poker.UnknownBuyin;
			}
			else if (Currency == Currencies.Points)
			{
				// Points put the abbreviation after the amount; other currencies put it first.
				str = BuyIn.Value.Rounded(2) + Currency.ToAbbreviation();
			}
			else
			{
				str = Currency.ToAbbreviation() + BuyIn.Value.Rounded(2);
				// A null Rake compares as false, so no rake part is added.
				if (Rake > 0.0)
				{
					str = str + "+" + Currency.ToAbbreviation() + Rake.Value.Rounded(2);
				}
			}
			if (!string.IsNullOrWhiteSpace(UniqueTournamentName))
			{
				str = str + " " + UniqueTournamentName;
			}
			else
			{
				str = str + " " + (IsMTT ? "MTT" : "STT");
			}
			if (IsOmaha)
			{
				str += " Omaha";
			}
			if (IsLimit)
			{
				str += " LIM";
			}
			// A unique name replaces the double-or-nothing and bounty tags. Rooms other than
			// PokerStars append null, which leaves the string unchanged.
			if (IsDoubleOrNothing && string.IsNullOrWhiteSpace(UniqueTournamentName))
			{
				str += ((Room == Rooms.PokerStars) ? " Fifty50" : null);
			}
			if (HasBounty && string.IsNullOrWhiteSpace(UniqueTournamentName))
			{
				str += " Knockout";
			}
			if (TableSize == 2)
			{
				str += ", HU";
				return str;
			}
			str += $", {TableSize}max";
			return str;
		}

		/// <summary>
		/// Orders by game and format flags first, with false before true, then by table size,
		/// buy-in, rake, currency and room.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public int CompareTo(TournamentType other)
		{
			if (IsOmaha != other.IsOmaha)
			{
				return IsOmaha.CompareTo(other.IsOmaha);
			}
			if (IsLimit != other.IsLimit)
			{
				return IsLimit.CompareTo(other.IsLimit);
			}
			if (IsMTT != other.IsMTT)
			{
				return IsMTT.CompareTo(other.IsMTT);
			}
			if (IsDoubleOrNothing != other.IsDoubleOrNothing)
			{
				return IsDoubleOrNothing.CompareTo(other.IsDoubleOrNothing);
			}
			if (IsSpinNGo != other.IsSpinNGo)
			{
				return IsSpinNGo.CompareTo(other.IsSpinNGo);
			}
			if (HasBounty != other.HasBounty)
			{
				return HasBounty.CompareTo(other.HasBounty);
			}
			if (TableSize != other.TableSize)
			{
				return TableSize.CompareTo(other.TableSize);
			}
			if (BuyIn != other.BuyIn)
			{
				// A missing value sorts before a known one both ways, since
				// double.CompareTo(object) returns 1 for a null argument; the same holds for Rake
				// below.
				if (!BuyIn.HasValue)
				{
					return -1;
				}
				return BuyIn.Value.CompareTo(other.BuyIn);
			}
			if (Rake != other.Rake)
			{
				if (!Rake.HasValue)
				{
					return -1;
				}
				return Rake.Value.CompareTo(other.Rake);
			}
			if (Currency != other.Currency)
			{
				return Currency.CompareTo(other.Currency);
			}
			if (Room != other.Room)
			{
				return Room.CompareTo(other.Room);
			}
			// Values equal in every compared field are ordered by hash code.
			return GetHashCode().CompareTo(other.GetHashCode());
		}
	}
}
