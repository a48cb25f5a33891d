/*
 * Orders HandInTabsData rows by NetWon and swaps the operands for descending order; an item of any
 * other type makes the cast throw.
 */
using System.ComponentModel;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
    public class HandsInTabNetWonSorter : ICustomSorter
    {
        public int Compare(object x, object y)
        {
            var a = (HandInTabsData)x;
            var b = (HandInTabsData)y;

            return SortDirection == ListSortDirection.Ascending ? a.NetWon.CompareTo(b.NetWon) : b.NetWon.CompareTo(a.NetWon);
        }

		public ListSortDirection SortDirection { get; set; }
    }
}
