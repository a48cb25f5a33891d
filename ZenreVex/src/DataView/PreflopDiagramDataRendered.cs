using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
	/// <summary>
	/// Draws the cells of a preflop diagram (a double cell as a raise half above a call half, each
	/// with its hands count) and resolves a point back to the cell, or half cell, under it.
	/// </summary>
	public class PreflopDiagramDataRendered : FrameworkElement, IDrawnElementsHitTester
	{
		public readonly List<PreflopDiagramCellRenderData> Cells;
		private readonly double _cellEdge;
		private readonly BrushCache _brushCache;
		private readonly Dictionary<PreflopDiagramCellRenderData, PreflopDiagramCellDrawnElement[]> _drawnElements;

		public PreflopDiagramDataRendered(List<PreflopDiagramCellRenderData> cells, double cellEdge, BrushCache brushCache, PreflopDiagramSize size)
		{
			Cells = cells;
			_cellEdge = cellEdge;
			_brushCache = brushCache;
			Width = Height = size.Edge;
			// The drawn elements are made once, so hovering the same cell twice yields the same
			// object.
			_drawnElements = cells.ToDictionary(x => x, x => IsSplit(x)
				? new[] { new PreflopDiagramCellDrawnElement(x.CellNmb, x.RaiseHands, true), new PreflopDiagramCellDrawnElement(x.CellNmb, x.CallHands, false) }
				: new[] { new PreflopDiagramCellDrawnElement(x.CellNmb, x.GetAllHandsIds().ToList(), x.IsRaiseFilter) });
		}

		private static bool IsSplit(PreflopDiagramCellRenderData cell) => cell.IsDoubleCell && cell.RaiseHands.Count > 0 && cell.CallHands.Count > 0;

		protected override void OnRender(DrawingContext dc)
		{
			// A transparent ground makes the whole diagram, empty cells too, receive the mouse.
			dc.DrawRectangle(Brushes.Transparent, null, new Rect(RenderSize));
			foreach (var cell in Cells)
			{
				var rect = new Rect(cell.Column * _cellEdge, cell.Row * _cellEdge, _cellEdge, _cellEdge);
				if (IsSplit(cell))
				{
					var half = new Rect(rect.X, rect.Y, rect.Width, rect.Height / 2);
					DrawPart(dc, half, cell.RaiseColor, cell.RaiseHandsCountString, cell.RaiseHandsCountBrush, cell.RaiseHandsCountFontSize);
					half.Y += half.Height;
					DrawPart(dc, half, cell.CallColor, cell.CallHandsCountString, cell.CallHandsCountBrush, cell.CallHandsCountFontSize);
				}
				else if (cell.RaiseHands.Count > 0)
					DrawPart(dc, rect, cell.RaiseColor, cell.RaiseHandsCountString, cell.RaiseHandsCountBrush, cell.RaiseHandsCountFontSize);
				else if (cell.CallHands.Count > 0)
					DrawPart(dc, rect, cell.CallColor, cell.CallHandsCountString, cell.CallHandsCountBrush, cell.CallHandsCountFontSize);
			}
		}

		private void DrawPart(DrawingContext dc, Rect rect, string color, string count, string countBrush, double fontSize)
		{
			dc.DrawRectangle(_brushCache.GetBrush(color), null, rect);
			var text = new FormattedText(count, CultureInfo.InvariantCulture, FlowDirection.LeftToRight, new Typeface("Arial"), fontSize, _brushCache.GetBrush(countBrush), 1);
			// A count wider than the cell is left out rather than drawn over its neighbours.
			if (text.Width < rect.Width)
				dc.DrawText(text, new Point(rect.X + (rect.Width - text.Width) / 2, rect.Y + (rect.Height - text.Height) / 2));
		}

		public object GetHitedDrawnElement(Point point)
		{
			int column = (int)(point.X / _cellEdge), row = (int)(point.Y / _cellEdge);
			var cell = Cells.FirstOrDefault(x => x.Row == row && x.Column == column);
			if (cell == null)
				return null;

			var elements = _drawnElements[cell];
			// The upper half of a split cell is its raise part.
			return elements.Length == 1 || point.Y - row * _cellEdge < _cellEdge / 2 ? elements[0] : elements[1];
		}
	}

	/// <summary>
	/// A drawn part of a preflop diagram cell: its hands and whether they raised, called, or both (null).
	/// </summary>
	public class PreflopDiagramCellDrawnElement
	{
		public readonly int CellNmb;
		public readonly List<int> HandsIds;
		public readonly bool? IsRaiseCell;

		public PreflopDiagramCellDrawnElement(int cellNmb, List<int> handsIds, bool? isRaiseCell)
		{
			CellNmb = cellNmb;
			HandsIds = handsIds;
			IsRaiseCell = isRaiseCell;
		}
	}
}
