/*
 * Grid panel that outlines itself and each child cell with thin lines. After every arrange pass it
 * forces a redraw, and OnRender works out each column's and row's start offset from the actual
 * sizes, then strokes a rectangle at each child's row and column origin using the child's rendered
 * size.
 */
using Common;
using ZenreVex.Common;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ZenreVex.PopupHudEditor
{
    public class StatsTableGrid : DynamicGrid
    {
        /// <summary>
        /// Brush for all border lines; gray unless set.
        /// </summary>
        public static readonly DependencyProperty GridBrushProperty = DependencyProperty.Register("GridBrush", typeof(Brush), typeof(StatsTableGrid),
            new PropertyMetadata(Brushes.Gray));

        public static readonly DependencyProperty GridThicknessProperty = DependencyProperty.Register("GridThickness", typeof(double), typeof(StatsTableGrid),
            new PropertyMetadata(0.4));

        public Brush GridBrush
        {
            get => (Brush)GetValue(GridBrushProperty);
            set => SetValue(GridBrushProperty, value);
        }

        public double GridThickness
        {
            get => (double) GetValue(GridThicknessProperty);
            set => SetValue(GridThicknessProperty, value);
        }

        protected override Size ArrangeOverride(Size arrangeSize)
        {
            var retVal = base.ArrangeOverride(arrangeSize);
            // Border positions come from ActualWidth and ActualHeight, which change during
            // arrange, so the borders are redrawn after each layout.
            InvalidateVisual();
            return retVal;
        }

        protected override void OnRender(DrawingContext dc)
        {
            // The panel's background is drawn first, so the borders below stay on top of it.
            base.OnRender(dc);
            // Strokes use half of GridThickness, so the default 0.4 gives 0.2-wide lines.
            var gridPen = new Pen(GridBrush, GridThickness / 2);

            dc.DrawRectangle(null, gridPen, new Rect(0, 0, RenderSize.Width, RenderSize.Height));

            // Offsets are running sums of the sizes: with column widths 30 and 50, the offsets are
            // 0 and 30.
            var columnPositions = new double[ColumnDefinitions.Count];
            var rowPositions = new double[RowDefinitions.Count];
            double x = 0;
            int i;
            for (i = 0; i < ColumnDefinitions.Count; i++)
            {
                columnPositions[i] = x;
                x += ColumnDefinitions[i].ActualWidth;
            }

            double y = 0;
            for (i = 0; i < RowDefinitions.Count; i++)
            {
                rowPositions[i] = y;
                y += RowDefinitions[i].ActualHeight;
            }

            foreach(UIElement cell in Children)
            {
                // Skips children whose column or row index lies beyond the definitions; with no
                // ColumnDefinitions the array is empty, so even column 0 is skipped.
                if (columnPositions.Length <= Grid.GetColumn(cell))
                {
                    LogSessions.Main.LogErrorUnqiue($"in StatsTableGrid.OnRender, cell.Column = {Grid.GetColumn(cell)} is out of possible range {columnPositions.Length}");
                    continue;
                }
                if (rowPositions.Length <= Grid.GetRow(cell))
                {
                    LogSessions.Main.LogErrorUnqiue($"in StatsTableGrid.OnRender, cell.Row = {Grid.GetRow(cell)} is out of possible range {rowPositions.Length}");
                    continue;
                }
                // The size comes from the child itself, so a child smaller than its cell or
                // spanning several cells gets a box matching its own rendered size.
                dc.DrawRectangle(null, gridPen, new Rect(new Point(columnPositions[Grid.GetColumn(cell)], rowPositions[Grid.GetRow(cell)]), cell.RenderSize));
            }
        }
    }
}
