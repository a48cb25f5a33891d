/*
 * Shows a statistics cell whose value comes from evaluating an expression stat against the current
 * game-type stat data, and sets the cell's text and foreground colour from it. Update must run
 * before GetRootView, because it looks up the expression stat used for the tooltip and fills Text
 * and FontOptions. OnColoraDependancyFilterDataChanged later re-colours the cell from a dependency
 * stat and sets RequiresUpdate when the colour changes.
 */
using System;
using System.Globalization;
using System.Linq;

using System.Windows;
using System.Windows.Controls;

using Common;

using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Expressions.Custom;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
	public class ExpressionStatCellContentViewLogical : TextBlockLogical
	{
		private readonly StatCellContent<ExpressionStat> cellContent;
		private readonly StatisticsViewData statisticsViewData;
		private readonly StatisticsViewContext context;

		private double? dependancyStatValue;
		private ExpressionStat expressionStat;

		public ExpressionStatCellContentViewLogical(StatCellContent<ExpressionStat> cellContent, StatisticsViewData statisticsViewData, StatisticsViewContext context)
		{
			this.cellContent = cellContent;
			this.statisticsViewData = statisticsViewData;
			this.context = context;
		}

		public void OnColoraDependancyFilterDataChanged()
		{
			// If the dependency stat is missing or no range matches, the current foreground is
			// kept, so the check below returns without requesting an update.
			var newColor = ColorRangesHelper.GetColor(cellContent.ColorRanges, statisticsViewData.GameTypeStatData?.GetStatData(cellContent.ColorRangesDependancyId)?.StatValueDouble()) ?? FontOptions.Foreground;

			if (newColor == FontOptions.Foreground)
				return;

			FontOptions.Foreground = newColor;
			RequiresUpdate = true;
		}

		public void Update()
		{
			// Font options are rebuilt from the cell configuration on every update, so colours set
			// by an earlier update or dependency change are reset before being recomputed.
			FontOptions = (cellContent.FontOptions ?? ZenreVex.Common.FontOptions.Default).Clone();

			expressionStat = MultyEntityExtensions.GetEntity<ExpressionStat>(cellContent.EntityId);

			object value = expressionStat != null ? ExpressionHelper.TryEvaluate(expressionStat.Expression, statisticsViewData.GameTypeStatData) : null;

			// A missing entity, a failed evaluation (null) or a NaN result all display "--".
			if (value == null || double.IsNaN(Convert.ToDouble(value, CultureInfo.InvariantCulture)))
			{
				Text = "--";
			}
			else if (context.IsRestrictionsApplied && expressionStat != null && (expressionStat.DependsOnBoard() || expressionStat.DependsOnHoleCardsPs()))
			{
				Text = "--";
			}
			else if (expressionStat != null && expressionStat.IsLocked && !context.IsPackPurchased(expressionStat.PackId))
			{
				Text = "--";
			}
			else
			{
				if (double.IsInfinity(Convert.ToDouble(value, CultureInfo.InvariantCulture)))
				{
					Text = "∞";
				}
				else
				{
					var doubleValue = Convert.ToDouble(value, CultureInfo.InvariantCulture);

					// For example, a value of 99.9999 counts as 100 and is shown as 99 when this
					// option is on.
					if (ConfigDataViewGeneral.I.Display99InsteadOf100 && NumberExtensions.IsAlmostEqual(doubleValue, 100))
						doubleValue = 99;

					// With a threshold of 10, 7.46 becomes "7.5" and 12.6 becomes "13"; the string
					// then passes through AddPrecedingZeroIfNeeded.
					Text = StatValueHelper.AddPrecedingZeroIfNeeded(doubleValue < ConfigDataViewGeneral.I.MaxValueToDisplayOneDecimal ? Math.Round(doubleValue, 1).ToString(CultureInfo.InvariantCulture) : Math.Round(doubleValue).ToString(CultureInfo.InvariantCulture), context);

					// Above 1000, the text is replaced by BigNumberHelper formatting of the
					// truncated integer, so 1234.7 is formatted from 1234.
					if (doubleValue > 1000)
					{
						Text = BigNumberHelper.GetFormatted((int)doubleValue);
					}

					if (cellContent.ColorRanges != null
					    && cellContent.ColorRanges.Count > 0)
					{
						FontOptions.Foreground = ColorRangesHelper.GetColor(
							cellContent.ColorRanges,
							Convert.ToDouble(value, CultureInfo.InvariantCulture)
						) ?? FontOptions.Foreground;
					}
				}
			}

			// This block also runs when "--" is shown and overwrites the colour set above. Without
			// restrictions and with a nonzero dependency id, the colour follows that other stat;
			// otherwise it follows the cell's own value, with null read as 0.
			if (cellContent.ColorRanges != null
			    && cellContent.ColorRanges.Count > 0)
			{
				double? colorRangeValue = context.IsRestrictionsApplied || cellContent.ColorRangesDependancyId == 0
					? Convert.ToDouble(value ?? 0, CultureInfo.InvariantCulture)
					: statisticsViewData.GameTypeStatData?.GetStatData(cellContent.ColorRangesDependancyId)?.StatValueDouble();

				// Under restrictions, only the first two colour ranges are considered.
				FontOptions.Foreground = ColorRangesHelper.GetColor(
					context.IsRestrictionsApplied ? cellContent.ColorRanges.Take(2).ToList() : cellContent.ColorRanges,
					colorRangeValue
				) ?? FontOptions.Foreground;
			}
		}

		public override FrameworkElement GetRootView()
		{
			var textBlock = base.GetRootView().Cast<TextBlock>();
			
			// The fallback tooltip shows the entity id when the lookup failed or Update has not
			// run yet.
			textBlock.ToolTip = expressionStat?.Name ?? $"Expression stat not found ({cellContent.EntityId})";

			// Block line height equal to the font size makes each line exactly one font size tall.
			textBlock.LineStackingStrategy = LineStackingStrategy.BlockLineHeight;
			textBlock.LineHeight = textBlock.FontSize;

			return SetProperties(textBlock);
		}

		public override string ToString() => $"{Text} [ES: {expressionStat?.Name}]";
	}
}
