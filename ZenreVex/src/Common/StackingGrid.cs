/*
 * A Grid that places children by their Grid.Row and Grid.Column but uses only the number of row
 * and column definitions, never their sizes. MeasureOverride sorts the children into per-cell
 * lists in the cells field, and ArrangeOverride reads that field back, so arranging relies on an
 * earlier measure pass. Within a row, children sit side by side in column order, and in Children
 * order inside a cell; rows stack from top to bottom.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Common;

namespace ZenreVex.Common
{
    public class StackingGrid : Grid
    {
        private List<UIElement>[][] cells;

        protected override Size MeasureOverride(Size constraint)
        {
            cells = new List<UIElement>[Math.Max(1, RowDefinitions.Count)][];
            for (int i = 0; i < cells.Length; i++)
            {
                cells[i] = new List<UIElement>[Math.Max(1, ColumnDefinitions.Count)];
            }

            // Each child is measured with unbounded space, so it reports its natural size and the
            // incoming constraint goes unused.
            var availableSize = new Size(double.PositiveInfinity, double.PositiveInfinity);

            foreach (UIElement child in Children)
            {
                child.Measure(availableSize);
                int row = GetRow(child);
                int column = GetColumn(child);
                // Out-of-range row or column indices are clamped to the last definition. A grid
                // with zero rows or columns is treated as having a single row or column.
                if (row >= cells.Length)
                {
                    row = cells.Length - 1;
                }

                if (column >= cells[row].Length)
                {
                    column = cells[row].Length - 1;
                }

                List<UIElement> list = cells[row][column];
                if (list != null)
                    list.Add(child);
                else
                    cells[row][column] = new List<UIElement> {child};
            }

            Size result = default(Size);
            for (int j = 0; j < cells.Length; j++)
            {
                Size rowSize = default(Size);
                for (int k = 0; k < cells[j].Length; k++)
                {
                    List<UIElement> list = cells[j][k];
                    if (list != null)
                    {
                        // Width adds up over every child in each cell, as they are placed side by
                        // side. Example: cells 40 and 60 wide give a 100-wide row.
                        rowSize.Width += list.Sum(x => x.DesiredSize.Width);
                        // A row is as tall as its tallest child, so children 20 and 30 high give a
                        // 30-high row.
                        rowSize.Height = Math.Max(rowSize.Height, list.MaxOrDefault(x => x.DesiredSize.Height));
                    }
                }

                result.Width = Math.Max(result.Width, rowSize.Width);
                result.Height += rowSize.Height;
            }

            return result;
        }

        protected override Size ArrangeOverride(Size arrangeSize)
        {
            double height = 0.0;
            double width = 0.0;
            for (int i = 0; i < cells.Length; i++)
            {
                // The row's cells are flattened left to right into one sequence, and empty cells
                // are skipped.
                IEnumerable<UIElement> notNull = cells[i].NotNull().SelectMany(x => x).NotNull();
                Size size = new Size(0.0, notNull.MaxOrDefault(x => x.DesiredSize.Height));
                // A row whose tallest child has zero height is skipped entirely: its children are
                // not arranged and it adds no height.
                if (size.Height > 0)
                {
                    foreach (UIElement child in notNull)
                    {
                        // Each child gets the full row height at the running x offset, so widths
                        // of 40 and 60 place the second child at x 40.
                        child.Arrange(new Rect(size.Width, height, child.DesiredSize.Width, size.Height));
                        size.Width += child.DesiredSize.Width;
                    }

                    height += size.Height;
                    width = Math.Max(width, size.Width);
                }
            }

            // The space actually used is returned, not arrangeSize.
            return new Size(width, height);
        }
    }
}
