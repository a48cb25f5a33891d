/*
 * Orders HandInTabsData rows by EvNetWon and swaps the operands for descending order; an item of
 * any other type makes the cast throw.
 */
using System.ComponentModel;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
    public class HandsInTabEvNetWonSorter : ICustomSorter
    {
        public int Compare(object x, object y)
        {
            var a = (HandInTabsData)x;
            var b = (HandInTabsData)y;

            return SortDirection == ListSortDirection.Ascending ? a.EvNetWon.CompareTo(b.EvNetWon) : b.EvNetWon.CompareTo(a.EvNetWon);
        }

		public ListSortDirection SortDirection { get; set; }
    }
}
