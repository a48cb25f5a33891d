using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataView.LogicalTree.Helpers;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
	/// <summary>
	/// Cell that shows a value of the player himself rather than a stat: his nickname, his cash win
	/// rate (big blinds per 100 hands), or his stack, effective stack or effective stack against the
	/// hero in big blinds, in the cell's font and colour ranges; "--" when the value is unknown.
	/// Stacks are those of the hand being played, or, after an imported hand, those estimated for
	/// the table's next hand.
	/// </summary>
	public class SystemStatCellContentViewLogical : TextBlockLogical, IAssignPopupHelper
	{
		private readonly SystemStatCellContent _content;
		private readonly StatisticsViewData _data;
		private readonly StatisticsViewContext _context;

		public SystemStatCellContentViewLogical(SystemStatCellContent content, StatisticsViewData data, StatisticsViewContext context)
		{
			_content = content;
			_data = data;
			_context = context;
			FontOptions = (content.FontOptions ?? ZenreVex.Common.FontOptions.Default).Clone();
			HorizontalAlignment = content.HorizontalAlignment;
			VerticalAlignment = content.VerticalAlignment;

			var value = GetValue(content, data);
			Text = content is NicknameCellContent ? data.Nickname : value.HasValue ? Math.Round(value.Value, 1).ToString(CultureInfo.InvariantCulture) : "--";

			// With no dependency id the cell's own value picks the colour; otherwise the dependency
			// filter's stat does.
			if (content.ColorRanges != null && content.ColorRanges.Count > 0)
				FontOptions.Foreground = ColorRangesHelper.GetColor(content.ColorRanges, content.ColorRangesDependancyId == 0
					? value
					: data.GameTypeStatData?.GetStatData(content.ColorRangesDependancyId)?.StatValueDouble()) ?? FontOptions.Foreground;
		}

		/// <summary>
		/// Null for the nickname cell, and when the value is unknown.
		/// </summary>
		public static double? GetValue(SystemStatCellContent content, StatisticsViewData data)
		{
			var player = data.PlayerInHand;
			var hand = player?.Hand;
			switch (content)
			{
				case CashWinRateCellContent _:
					var cash = data.Psd?.HandsData.WinningsSummary.CashWinData;
					return cash?.HandsCount > 0 ? cash.Value.AmountWonInBB * 100 / cash.Value.HandsCount : (double?)null;
				case StacksizeCellContent _:
					return player == null ? (double?)null : Stack(player) / hand.BBAmount;
				case EffStacksizeCellContent _:
					return player == null ? (double?)null : (hand.IsDynamic ? player.EffInitialStacksize : player.EstimatedEffInitialStackInNextHand) / hand.BBAmount;
				case EffStacksizeVsHeroCellContent _:
					var hero = hand?.HeroPlayer;
					return hero == null ? (double?)null : Math.Min(Stack(player), Stack(hero)) / hand.BBAmount;
				default:
					return null;
			}
		}

		private static double Stack(PlayerInHand player) => player.Hand.IsDynamic ? player.InitialStacksize : player.EstimatedInitialStackInNextHand;

		/// <summary>
		/// The assigned popup opens on hover, or on click when the settings say so.
		/// </summary>
		public void AssignPopup(FrameworkElement element)
		{
			if (!_content.IsPopupAssigned || _content.AssignedPopupId == 0)
				return;

			var context = _context.Clone(x => x.IsHud = false, x => x.IsAssignedPopup = true);
			if (ConfigStatsPopupGeneral.I.OpenAssignedPopupOnMouseClick)
				StatsTableCellPopupHelper.AssignPopupOnClick(element, _content.AssignedPopupId, _data, context);
			else
				new PopupTreeController(element, () => _context.IsHud && ConfigHudGeneral.I.DisablePopups
					? null
					: StatsTableCellPopupHelper.GetAssignedPopupWindow(_content.AssignedPopupId, _data, context), ConfigStatsPopupGeneral.HoverDelay(_context.IsHud));
		}

		public override string ToString() => $"{Text} [{_content.GetType().Name}]";
	}
}
