/*
 * Draws a bar diagram from the cells of a PostflopDiagramViewLogical, growing each bar up from the
 * bottom edge, and can write a hands count or percent label inside a bar. It can also draw a bold
 * weak-hands percentage near the left edge. Brushes come from the shared BrushCache by colour
 * name. Hit testing maps a point back to a cell by its horizontal position only.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Common;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
    public class PostflopDiagramViewRendered : Border, IDrawnElementsHitTester
    {
        private readonly PostflopDiagramViewLogical _logical;
        private readonly BrushCache _brushCache;

        public PostflopDiagramViewRendered(PostflopDiagramViewLogical logical, BrushCache brushCache)
        {
            _logical = logical;
            _brushCache = brushCache;
        }

        protected override void OnRender(DrawingContext dc)
        {
            int width;
            int startPointX;
            double height;

            foreach (var cell in _logical.Cells)
            {
                // The +1 widens each bar past its truncated pixel width, so neighbouring bars
                // overlap slightly. For example, width 300 and RelativeWidth 0.25 give 76.
                width = (int)(RenderSize.Width * cell.RelativeWidth) + 1;
                height = RenderSize.Height * cell.RelativeHeight;
                startPointX = (int)(RenderSize.Width * cell.RelativeStartPointX);
                // The bar's top is placed at the height it leaves free, so every bar rests on the
                // bottom edge.
                var startPointY = RenderSize.Height*(1.0 - cell.RelativeHeight);
                dc.DrawRectangle(_brushCache.GetBrush(cell.Background), null, new Rect(startPointX, startPointY, width, height));

                if (!cell.ShowHandsCount && !cell.ShowPercents) continue;

                // When both flags are set, the hands count wins over the percent.
                var val = cell.ShowHandsCount ? cell.HandsCount : cell.Percents;
                var formatted = CreateFormattedText(val.ToString(CultureInfo.InvariantCulture), cell.HandsCountFontSize, cell.HandsCountForeground);

                // A label as wide as the bar or wider is dropped rather than clipped.
                if (formatted.Width >= width) continue;
                dc.DrawText(formatted, 
                    new Point(
                        startPointX + (width - formatted.Width) / 2.0, 
                        cell.IsVertical ? (RenderSize.Height - formatted.Height) : (height - formatted.Height) / 2.0));
            }

            if (_logical.ShowWeakHandsPercent)
            {
                var formatted = CreateFormattedText(_logical.WeakHandsPercent.ToString(CultureInfo.InvariantCulture) + " weak",
                    Config.ConfigPostflopDiagram.I.WeakHandsPercentFontSize, "Black", FontProvider.ArialTypefaceBold);

                dc.DrawText(formatted, new Point(8.0, (RenderSize.Height - formatted.Height) / 2.0));
            }
        }

        private FormattedText CreateFormattedText(String text, double fontSize, String colorStr,
            Typeface typeface = null)
        {
            return new FormattedText(text, CultureInfo.InvariantCulture, FlowDirection.LeftToRight,
                typeface ?? FontProvider.ArialTypeface,
                fontSize,
                _brushCache.GetBrush(colorStr));
        }

        public object GetHitedDrawnElement(Point point)
        {
            // Only X is compared, so a point above a short bar still hits it. The left edge is
            // exclusive and the right inclusive, so a shared boundary belongs to the left cell.
            return _logical.Cells.FirstOrDefault(x =>
                x.RelativeStartPointX * ActualWidth < point.X &&
                point.X <= (x.RelativeWidth + x.RelativeStartPointX) * ActualWidth);
        }
    }
}
