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

            // As in the date sorter, Descending yields a smallest-first order here.
            return SortDirection == ListSortDirection.Descending ? a.EvNetWon.CompareTo(b.EvNetWon) : b.EvNetWon.CompareTo(a.EvNetWon);
        }

		public ListSortDirection SortDirection { get; set; }
    }
}
