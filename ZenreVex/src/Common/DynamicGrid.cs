using System;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common
{
    /// <summary>
    /// Grid that keeps as many auto-sized columns and rows as its children's cells and spans need.
    /// </summary>
    public class DynamicGrid : Grid
    {
        protected override Size MeasureOverride(Size constraint)
        {
            // Counts are the furthest cell end, e.g. column 2 with span 2 needs 4 columns (0 to
            // 3).
            int columns = 0, rows = 0;
            foreach (UIElement child in InternalChildren)
            {
                columns = Math.Max(columns, GetColumn(child) + GetColumnSpan(child));
                rows = Math.Max(rows, GetRow(child) + GetRowSpan(child));
            }
            while (ColumnDefinitions.Count < columns)
                ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            // Surplus definitions are removed from the end. Existing ones keep their sizes, and
            // only added ones are Auto.
            while (ColumnDefinitions.Count > columns)
                ColumnDefinitions.RemoveAt(ColumnDefinitions.Count - 1);
            while (RowDefinitions.Count < rows)
                RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            while (RowDefinitions.Count > rows)
                RowDefinitions.RemoveAt(RowDefinitions.Count - 1);
            // Definitions must be in place before the base measure places children by them.
            return base.MeasureOverride(constraint);
        }
    }
}
