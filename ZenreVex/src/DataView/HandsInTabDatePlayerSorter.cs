/*
 * Compares two hand rows by their hand's play date, earliest first or latest first depending on
 * SortDirection.
 */
using System;
using System.ComponentModel;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Sorts rows by the date the hand was played.
    /// </summary>
    public class HandsInTabDatePlayerSorter : ICustomSorter
    {
        public int Compare(object x, object y)
        {
            var a = (HandInTabsData)x;
            var b = (HandInTabsData)y;

            // Descending swaps the arguments, so later dates sort first.
            return SortDirection == ListSortDirection.Ascending ? 
				DateTime.Compare(a.HandViewProps.Hand.DatePlayed, b.HandViewProps.Hand.DatePlayed) : 
				DateTime.Compare(b.HandViewProps.Hand.DatePlayed, a.HandViewProps.Hand.DatePlayed);
		}

		/// <summary>
		/// If never set, this is Ascending, the enum's zero value.
		/// </summary>
		public ListSortDirection SortDirection { get; set; }
    }
}
