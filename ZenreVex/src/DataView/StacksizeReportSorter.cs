/*
 * Sorts stack-size rows by the left bound of each row's range, and swaps the operands when
 * SortDirection is descending.
 */
using ZenreVex.Common;
using Common;
using System;
using System.Collections;
using System.ComponentModel;

namespace ZenreVex.DataView
{
    public class StacksizeReportSorter : ZenreVex.Common.ICustomSorter, System.Collections.IComparer
    {
        private ListSortDirection sortDirection;

        public System.ComponentModel.ListSortDirection SortDirection
        {
            get
            { return sortDirection; }
            set
            { sortDirection = value; }
        }

        public int Compare(object x, object y)
        {
            Range range1;

            Range range2;

            range1 = ((WinningsReportRow)x).Title.Cast<Range>();

            range2 = ((WinningsReportRow)y).Title.Cast<Range>();

            // Right bounds are ignored, so ranges that share a left bound compare equal. Example:
            // ascending, Left 10 against 20 is negative, so the 10 row comes first.
            return (SortDirection == ListSortDirection.Ascending) ? range1.Left.CompareTo(range2.Left) : range2.Left.CompareTo(range1.Left);
        }
    }
}
