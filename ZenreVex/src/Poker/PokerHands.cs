using System;

namespace ZenreVex.Poker
{
    /// <summary>
    /// Enum PokerHands
    /// </summary>
    public enum PokerHands
    {
        /// <summary>
        /// Members rank in declaration order from HighCard = 0 upward, and the comparisons below
        /// depend on it. Inserting or reordering members changes every comparison.
        /// </summary>
        HighCard,

        Pair,

        TwoPair,

        ThreeOfKind,

        Straight,

        Flush,

        FullHouse,

        FourOfKind,

        StraightFlush,

        RoyalFlush
    }

    /// <summary>
    /// Just extentions
    /// </summary>
    public static class PokerHandsExtensions
    {
        /// <summary>
        /// Less then operator
        /// </summary>
        /// <param name="hand">First hand</param>
        /// <param name="handToCompare">Hand to compare</param>
        /// <returns>TRUE if current hand less then handToCompare</returns>
        public static bool LessThen(this PokerHands hand, PokerHands handToCompare)
        {
            // Compares by rank only, so two hands of the same category, such as two pairs, are
            // never less than each other.
            return (int)hand < (int)handToCompare;
        }

        /// <summary>
        /// More or equal then operator
        /// </summary>
        /// <param name="hand">First hand</param>
        /// <param name="handToCompare">Hand to compare</param>
        /// <returns>TRUE if current hand more or equal then handToCompare</returns>
        public static bool MoreOrEqualThen(this PokerHands hand, PokerHands handToCompare)
        {
            return (int)hand >= (int)handToCompare;
        }
    }
}
