/*
 * Represents a Holdem preflop range as a set of cell numbers from 0 to 168, kept in two forms. The
 * PreflopHandNumbers list is the only member protobuf serializes, and the 169-slot bool array
 * behind Range is built from it on first access and then cached. AddHandNumber updates both forms
 * together and refuses duplicates, which lets IsEmpty, IsFull and IsAllPairs rely on the list
 * count. Equality compares the counts and then the bool arrays, so list order does not matter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;

using Common;
using ZenreVex.DataView;

namespace ZenreVex.Poker.Entities
{
    [ProtoContract]
    public class PreflopRangeHoldem : IEquatable<PreflopRangeHoldem>
    {
        [ProtoMember(1)]
        public List<byte> PreflopHandNumbers { get { return _preflopHandsIds; } set { _preflopHandsIds = value; } }
        /// <summary>
        /// The first read builds the array and stores it in _range. Later reads return that same
        /// array, so writes into it persist.
        /// </summary>
        public bool[] Range { get { return _range ?? (_range = ToBoolArray(PreflopHandNumbers)); } private set { _range = value; } }
        public bool IsEmpty { get { return PreflopHandNumbers.Count == 0; } }
        /// <summary>
        /// 169 entries mean every cell only when there are no duplicates, and AddHandNumber rejects
        /// duplicates.
        /// </summary>
        public bool IsFull { get { return PreflopHandNumbers.Count == 169; } }
        public bool IsAllPairs
        {
            // Exactly 13 numbers with every pair cell set means the range holds the pairs and
            // nothing else.
            get { return PreflopHandNumbers.Count == 13 && PreflopRangeHelper.EnumeratePairCellNumbers().All(a => Range[a]); }
        }

        public static bool[] ToBoolArray(List<byte> preflopHandsIds)
        {
            bool[] array = new bool[169];
            // A null list gives an all-false array, an empty range. Any number of 169 or more
            // throws IndexOutOfRangeException.
            if (preflopHandsIds != null)
            {
                foreach (byte item in preflopHandsIds)
                {
                    array[item] = true;
                }
            }
            return array;
        }

        public static IEnumerable<byte> ToHandNumbers(bool[] range)
        {
            // This is an iterator method, so these checks run only when enumeration begins, not
            // when the method is called.
            if (range == null)
                throw new ArgumentNullException("range");
            if (range.Length != 169)
                throw new ArgumentException(string.Format("Preflop range should have length 169 but {0}", range.Length));

            // Yields indexes in ascending order, e.g. slots 3 and 7 set give 3, then 7.
            for (int i = 0; i < range.Length; i++)
            {
                if (range[i])
                    yield return (byte)i;
            }
        }

        /// <summary> Return if successfully added. </summary>
        public bool AddHandNumber(int handNumber)
        {
            if (handNumber >= 169)
                throw new ArgumentException(string.Format("Invalid Holdem preflop range hand number {0}. Should be less than 169", handNumber));
            // Reading Range before the null check works because a null list converts to an
            // all-false array. Example: adding 5 to an empty range makes the list [5], sets
            // Range[5] and returns true; adding 5 again returns false and changes nothing.
            if (Range[handNumber])
                return false;

            if (PreflopHandNumbers == null)
                PreflopHandNumbers = new List<byte>();
            PreflopHandNumbers.Add((byte)handNumber);
            // Writes into the cached array, which keeps the list and the array in step without a
            // rebuild.
            Range[handNumber] = true;
            return true;
        }

        public string ToRangeString()
        {
            // A full range is shown as the AllHands resource text instead of 169 abbreviations.
            if (IsFull)
                return ZenreVex.Properties.Poker.AllHands;
            // Numbers are keyed on their negation for sorting, then each is turned into its cell
            // abbreviation and joined with ", ".
            return PreflopHandNumbers.SortBy(x => -x).AggregateToStr(x => PreflopDiagramHelper.ToPreflopCellAbbr(x), ", ");
        }

        public bool Equals(PreflopRangeHoldem other)
        {
            if (other == null) return false;
            // The count check is a cheap early exit before all 169 slots are compared.
            return this.PreflopHandNumbers.Count == other.PreflopHandNumbers.Count && PreflopRangeHelper.AreRangesEqual(this.Range, other.Range);
        }

        public override bool Equals(Object obj)
        {
            // Objects that are not ranges become null through the as cast and so compare unequal.
            return this.Equals(obj as PreflopRangeHoldem);
        }

        #region Private part
        private List<byte> _preflopHandsIds;
        private bool[] _range;
        #endregion
    }
}
