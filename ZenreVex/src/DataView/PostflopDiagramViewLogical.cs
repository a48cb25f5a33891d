using System.Collections.Generic;
using System.Linq;
using System.Windows;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
	/// <summary>
	/// A postflop diagram cell: one bar per filter group the player's hands of the filter fell in,
	/// as wide as the group's share of the hands (or all equal), with its count or percent; the
	/// weak hands percent is the share of the filter's last group.
	/// </summary>
	public class PostflopDiagramViewLogical : FrameworkElementLogical
	{
		private static readonly string[] GroupColors = { "#2E7D32", "#7CB342", "#FDD835", "#FB8C00", "#E53935", "#8E24AA", "#1E88E5", "#6D4C41" };
		private static readonly BrushCache BrushCache = new BrushCache();

		public readonly List<PostflopDiagramCellRenderData> Cells = new List<PostflopDiagramCellRenderData>();
		public readonly bool ShowWeakHandsPercent;
		public readonly int WeakHandsPercent;

		public PostflopDiagramViewLogical(PostflopDiagramCellContent content, StatisticsViewData data)
		{
			ShowWeakHandsPercent = content.ShowWeakHandsPercent;
			var filter = content.FilterId.GetEntity<Filter>();
			var proxy = filter == null ? null : data.GameTypeStatData?.GetStatData(content.FilterId)?.GetPostlopDiagramDataProxy(filter);
			if (proxy == null)
				return;

			var groups = filter.GetPostflopGroupsIds().Where(x => proxy.Groups.ContainsKey(x)).ToList();
			var total = groups.Sum(x => proxy.Groups[x].Count);
			if (total == 0)
				return;

			double start = 0;
			for (int i = 0; i < groups.Count; i++)
			{
				var count = proxy.Groups[groups[i]].Count;
				var width = content.IndicatorsHasEqualSizes ? 1.0 / groups.Count : count / (double)total;
				Cells.Add(new PostflopDiagramCellRenderData
				{
					FilterGroupId = groups[i],
					FilterGroup = groups[i].GetEntity<FilterGroup>(),
					RelativeStartPointX = start,
					RelativeWidth = width,
					// Vertical bars grow with their share; horizontal ones fill the height.
					RelativeHeight = content.IsVertical ? count / (double)total : 1,
					IsVertical = content.IsVertical,
					IndicatorsHasEqualSizes = content.IndicatorsHasEqualSizes,
					HandsCount = count,
					ShowHandsCount = content.ShowHandsCount,
					Percents = (int)System.Math.Round(count * 100.0 / total),
					ShowPercents = content.ShowPercents,
					HandsCountFontSize = 9,
					HandsCountForeground = "Black",
					Background = GroupColors[i % GroupColors.Length],
				});
				start += width;
			}
			WeakHandsPercent = Cells.Last().Percents;
		}

		public override FrameworkElement GetRootView()
		{
			return SetProperties(new PostflopDiagramViewRendered(this, BrushCache) { MinWidth = 100, MinHeight = 16 });
		}
	}
}
