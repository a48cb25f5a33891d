/*
 * Orders Results report rows by the game type in their titles. Keys are compared in order: big
 * blind amount, table size, then the NoLimit, PotLimit, Limit, Zoom and Cap flags.
 */
using ZenreVex.Common;
using Common;
using System.Collections;
using System.ComponentModel;

namespace ZenreVex.DataView
{
	public class ResultsReportSorter : ICustomSorter, IComparer
	{
		private ListSortDirection sortDirection;

		public ListSortDirection SortDirection
		{
			get
			{ return sortDirection; }
			set
			{ sortDirection = value; }
		}

		public int Compare(object x, object y)
		{

			ReportGameType reportGameType1, reportGameType2;

			// Sign multiplier. Example: ascending, BB 0.5 against 1 gives -m = -1, so the smaller
			// stake sorts first.
			int m = (SortDirection == ListSortDirection.Ascending) ? 1 : -1;

			reportGameType1 = ((WinningsReportRow)x).Title.Cast<ReportGameType>();
			reportGameType2 = ((WinningsReportRow)y).Title.Cast<ReportGameType>();

			if (reportGameType1.BBAmount != reportGameType2.BBAmount)
				return (reportGameType1.BBAmount > reportGameType2.BBAmount) ? m : -m;

			if (reportGameType1.TableSize != reportGameType2.TableSize)
				return (reportGameType1.TableSize > reportGameType2.TableSize) ? m : -m;

			if (reportGameType1.IsNoLimit != reportGameType2.IsNoLimit)
			{
				// With an ascending sort, a row that has the flag sorts after a row without it;
				// descending reverses this.
				return reportGameType1.IsNoLimit ? m : -m;
			}

			if (reportGameType1.IsPotLimit != reportGameType2.IsPotLimit)
			{
				return reportGameType1.IsPotLimit ? m : -m;
			}

			if (reportGameType1.IsLimit != reportGameType2.IsLimit)
				return reportGameType1.IsLimit ? m : -m;

			if (reportGameType1.IsZoom != reportGameType2.IsZoom)
				return reportGameType1.IsZoom ? m : -m;

			if (reportGameType1.IsCap != reportGameType2.IsCap)
				return reportGameType1.IsCap ? m : -m;

			// Rows that match on every key compare as equal.
			return (0);
		}
	}
}
