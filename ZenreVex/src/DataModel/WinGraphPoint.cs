/*
 * WinGraphPoint stores running totals of hands, winnings, all-in EV and time played at a date,
 * with each amount kept both in money and in big blinds, and is serialized through protobuf-net
 * tags. Subtracting two points yields a WinGraphVector of the change between them. Add applies a
 * vector or another point to the running totals in place. FromWinGraphVector and ToVector convert
 * between the two types; Date comes from the caller, and AverageTablesCount is not carried over in
 * either direction.
 */
using System;
using ProtoBuf;

namespace ZenreVex.DataModel
{
	/// <summary>
	/// Cumulative totals at a date; subtracting two points gives the change between them as a
	/// vector.
	/// </summary>
	[ProtoContract]
	public class WinGraphPoint
	{
		/// <summary>
		/// The ProtoMember numbers identify fields in serialized data, so changing or reusing a tag
		/// stops older stored points from reading back correctly.
		/// </summary>
		[ProtoMember(1)]
        public DateTime Date;

		[ProtoMember(2)]
		public int HandsCount;

		[ProtoMember(3)]
		public double AmountWon;

		[ProtoMember(4)]
		public double AmountWonAtSD;

		[ProtoMember(5)]
		public double AmountWonWithoutSD;

		[ProtoMember(6)]
		public double AllinEV;

		[ProtoMember(7)]
		public double AmountWonInBB;

		[ProtoMember(8)]
		public double AmountWonAtSDInBB;

		[ProtoMember(9)]
		public double AmountWonWithoutSDInBB;

		[ProtoMember(10)]
		public double AllinEVInBB;

		/// <summary>
		/// Only serialization touches this field here; subtraction, both Add overloads and the
		/// conversions all leave it out.
		/// </summary>
		[ProtoMember(11)]
		public double AverageTablesCount;

		/// <summary>
		/// This is accumulated play time, distinct from Date; both Add overloads sum it and
		/// subtraction differences it.
		/// </summary>
		[ProtoMember(12)]
		public TimeSpan TimePlayed;

		/// <summary>
		/// AverageTablesCount stays 0.
		/// </summary>
		public static WinGraphPoint FromWinGraphVector(WinGraphVector vector, DateTime date)
		{
            // The vector's Period is not read, so the point's date depends only on the date
            // argument.
            return new WinGraphPoint {
                Date = date,
                HandsCount = vector.HandsCount,
                AmountWon = vector.AmountWon,
                AmountWonAtSD = vector.AmountWonAtSD,
                AmountWonWithoutSD = vector.AmountWonWithoutSD,
                AllinEV = vector.AllinEV,
                AmountWonInBB = vector.AmountWonInBB,
                AmountWonAtSDInBB = vector.AmountWonAtSDInBB,
                AmountWonWithoutSDInBB = vector.AmountWonWithoutSDInBB,
                AllinEVInBB = vector.AllinEVInBB,
                TimePlayed = vector.TimePlayed
            };
        }

		/// <summary>
		/// point1 is the later point, so Period and all differences come out positive for a growing
		/// graph.
		/// </summary>
		public static WinGraphVector operator - (WinGraphPoint point1, WinGraphPoint point2)
		{
			var graphVector = new WinGraphVector();
			// Period is taken from the dates rather than from TimePlayed: a point dated day 10
			// minus one dated day 3 gives 7 days, however long was actually played.
			graphVector.Period = point1.Date - point2.Date;
			graphVector.HandsCount = point1.HandsCount - point2.HandsCount;
			graphVector.AmountWon = point1.AmountWon - point2.AmountWon;
			graphVector.AmountWonAtSD = point1.AmountWonAtSD - point2.AmountWonAtSD;
			graphVector.AmountWonWithoutSD = point1.AmountWonWithoutSD - point2.AmountWonWithoutSD;
			graphVector.AllinEV = point1.AllinEV - point2.AllinEV;

			graphVector.AmountWonInBB = point1.AmountWonInBB - point2.AmountWonInBB;
			graphVector.AmountWonAtSDInBB = point1.AmountWonAtSDInBB - point2.AmountWonAtSDInBB;
			graphVector.AmountWonWithoutSDInBB = point1.AmountWonWithoutSDInBB - point2.AmountWonWithoutSDInBB;
			graphVector.AllinEVInBB = point1.AllinEVInBB - point2.AllinEVInBB;

			// This is a separate measure from Period on the line above; it is the difference in
			// accumulated play time.
			graphVector.TimePlayed = point1.TimePlayed - point2.TimePlayed;

			return graphVector;
		}

		/// <summary>
		/// This overload mutates this point and returns it, so calls can be chained. For example,
		/// 100 hands plus a vector of 25 gives 125. The vector's Period does not move Date.
		/// </summary>
		public WinGraphPoint Add(WinGraphVector vector)
		{
			HandsCount += vector.HandsCount;
			AmountWon += vector.AmountWon;
			AllinEV += vector.AllinEV;
            AmountWonAtSD += vector.AmountWonAtSD;
            AmountWonWithoutSD += vector.AmountWonWithoutSD;
            AmountWonInBB += vector.AmountWonInBB;
            AllinEVInBB += vector.AllinEVInBB;
            AmountWonAtSDInBB += vector.AmountWonAtSDInBB;
            AmountWonWithoutSDInBB += vector.AmountWonWithoutSDInBB;
            TimePlayed += vector.TimePlayed;

            return this;
		}

		/// <summary>
		/// Sums all amounts in money and big blinds plus time; Date and AverageTablesCount are left
		/// as they are.
		/// </summary>
		public WinGraphPoint Add(WinGraphPoint point)
		{
            // Because this mutates in place, adding a point to itself doubles every summed field.
            HandsCount += point.HandsCount;
            AmountWon += point.AmountWon;
            AmountWonInBB += point.AmountWonInBB;
            AllinEV += point.AllinEV;
            AllinEVInBB += point.AllinEVInBB;
            AmountWonAtSD += point.AmountWonAtSD;
            AmountWonAtSDInBB += point.AmountWonAtSDInBB;
            AmountWonWithoutSD += point.AmountWonWithoutSD;
            AmountWonWithoutSDInBB += point.AmountWonWithoutSDInBB;
            TimePlayed += point.TimePlayed;

            return this;
		}

        /// <summary>
        /// Period is not set and AverageTablesCount is not carried over.
        /// </summary>
        public WinGraphVector ToVector()
        {
            // A round trip through FromWinGraphVector restores every summed field, but
            // AverageTablesCount comes back as 0 and the date must be supplied again.
            return new WinGraphVector
            {
                HandsCount = HandsCount,
                AmountWon = AmountWon,
                AmountWonAtSD = AmountWonAtSD,
                AmountWonWithoutSD = AmountWonWithoutSD,
                AmountWonInBB = AmountWonInBB,
                AmountWonAtSDInBB = AmountWonAtSDInBB,
                AmountWonWithoutSDInBB = AmountWonWithoutSDInBB,
                AllinEV = AllinEV,
                AllinEVInBB = AllinEVInBB,
                TimePlayed = TimePlayed
            };
        }
	}
}
