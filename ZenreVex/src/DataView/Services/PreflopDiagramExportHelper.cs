using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace ZenreVex.DataView.Services
{
	/// <summary>
	/// Text formats of a weighted preflop range: Simple Postflop writes "AKs:0.5", CardRunnersEV
	/// writes "[50]AKs[/50]"; a hand of full weight is written bare in both.
	/// </summary>
	public enum ExportPreflopRangeFormats
	{
		SimplePostflop,
		CardrunnersEV,
	}

	/// <summary>
	/// Exports the cells of a preflop diagram as range text or as a grid of hands counts.
	/// </summary>
	public static class PreflopDiagramExportHelper
	{
		/// <summary>
		/// 13 lines of 13 tab-separated hands counts, in the diagram's layout.
		/// </summary>
		public static StringBuilder ExportNumbers(List<PreflopDiagramCellRenderData> cells)
		{
			var result = new StringBuilder();
			for (int row = 0; row < 13; row++)
				result.AppendLine(string.Join("\t", Enumerable.Range(0, 13).Select(column =>
					cells.FirstOrDefault(x => x.Row == row && x.Column == column)?.BaseFilterHandsCount ?? 0)));
			return result;
		}

		/// <summary>
		/// Every cell with hands, each weighted by its share of its combinations against the densest
		/// cell; null when no cell has hands.
		/// </summary>
		public static StringBuilder ExportOneCellOneWeight(List<PreflopDiagramCellRenderData> cells, ExportPreflopRangeFormats format)
		{
			var exported = cells.Where(x => x.HasDataToExport).ToList();
			if (exported.Count == 0)
				return null;

			Func<PreflopDiagramCellRenderData, double> density = x => x.BaseFilterHandsCount / (double)PreflopDiagramHelper.GetCellWeight(x.CellNmb);
			var max = exported.Max(density);
			return Export(exported.Select(x => (x.CellNmb, density(x) / max)), format);
		}

		/// <summary>
		/// Every cell with hands of the side (raise or call), at full weight; null when there are none.
		/// </summary>
		public static StringBuilder ExportOneColorOneWeight(List<PreflopDiagramCellRenderData> cells, bool isRaise, ExportPreflopRangeFormats format)
		{
			var exported = cells.Where(x => (isRaise ? x.RaiseHands : x.CallHands)?.Count > 0).ToList();
			return exported.Count == 0 ? null : Export(exported.Select(x => (x.CellNmb, 1d)), format);
		}

		private static StringBuilder Export(IEnumerable<(int CellNmb, double Weight)> hands, ExportPreflopRangeFormats format)
		{
			return new StringBuilder(string.Join(",", hands.OrderBy(x => x.CellNmb).Select(x =>
			{
				var hand = PreflopDiagramHelper.ToPreflopCellAbbr(x.CellNmb);
				if (x.Weight >= 1)
					return hand;
				return format == ExportPreflopRangeFormats.SimplePostflop
					? hand + ":" + Math.Round(x.Weight, 2).ToString(CultureInfo.InvariantCulture)
					: $"[{Math.Round(x.Weight * 100)}]{hand}[/{Math.Round(x.Weight * 100)}]";
			})));
		}
	}
}
