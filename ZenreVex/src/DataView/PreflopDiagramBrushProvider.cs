using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using Common;

namespace ZenreVex.DataView
{
	/// <summary>
	/// Brushes of a preflop diagram by size id: the background under the cells and the foreground
	/// over them (grid lines, hand names and, when the size shows them, rank markers in a 10 px band
	/// left of and above the grid).
	/// </summary>
	public static class PreflopDiagramBrushProvider
	{
		private const double MarkersBand = 10;
		private static readonly Brush Background = "#FF3A3A3A".ToBrush();
		private static readonly Dictionary<int, Brush> Foregrounds = new Dictionary<int, Brush>();

		public static Brush GetBackgroundBrush(int sizeId)
		{
			return Background;
		}

		public static Brush GetForegroundBrush(int sizeId)
		{
			lock (Foregrounds)
			{
				if (!Foregrounds.TryGetValue(sizeId, out var brush))
					Foregrounds.Add(sizeId, brush = CreateForeground(PreflopDiagramAllowedSizes.GetPreflopDiagramSize(sizeId)));
				return brush;
			}
		}

		private static Brush CreateForeground(PreflopDiagramSize size)
		{
			var shift = size.ShowCardMarkers ? MarkersBand : 0;
			var cell = size.Edge / 13;
			var typeface = new Typeface("Arial");
			var lines = new Pen("#40000000".ToBrush(), 1);
			var text = "#60000000".ToBrush();
			var group = new DrawingGroup();
			using (var dc = group.Open())
			{
				// A transparent rectangle over the whole area fixes the drawing's bounds, so the brush
				// stretches exactly over the diagram and its markers band.
				dc.DrawRectangle(Brushes.Transparent, null, new Rect(0, 0, size.Edge + shift, size.Edge + shift));
				for (int i = 1; i < 13; i++)
				{
					dc.DrawLine(lines, new Point(shift + i * cell, shift), new Point(shift + i * cell, shift + size.Edge));
					dc.DrawLine(lines, new Point(shift, shift + i * cell), new Point(shift + size.Edge, shift + i * cell));
				}
				for (int cellNmb = 0; cellNmb < 169; cellNmb++)
				{
					var name = new FormattedText(PreflopDiagramHelper.ToPreflopCellAbbr(cellNmb), CultureInfo.InvariantCulture, FlowDirection.LeftToRight, typeface, cell / 3.5, text, 1);
					dc.DrawText(name, new Point(shift + cellNmb / 13 * cell + 1, shift + cellNmb % 13 * cell + 1));
				}
				if (size.ShowCardMarkers)
				{
					for (int i = 0; i < 13; i++)
					{
						var rank = new FormattedText(PreflopDiagramHelper.Ranks[i].ToString(), CultureInfo.InvariantCulture, FlowDirection.LeftToRight, typeface, 8, Brushes.Gray, 1);
						dc.DrawText(rank, new Point(shift + (i + 0.5) * cell - rank.Width / 2, 0));
						dc.DrawText(rank, new Point(0, shift + (i + 0.5) * cell - rank.Height / 2));
					}
				}
			}
			var brush = new DrawingBrush(group);
			brush.Freeze();
			return brush;
		}
	}
}
