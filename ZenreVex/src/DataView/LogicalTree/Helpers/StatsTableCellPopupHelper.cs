using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Model;

namespace ZenreVex.DataView.LogicalTree.Helpers
{
	/// <summary>
	/// The popups of a stats table cell: the popup profile assigned to it, and the default popup of a
	/// filter's stat (its description, value and diagram).
	/// </summary>
	public static class StatsTableCellPopupHelper
	{
		/// <summary>
		/// The window of the assigned popup profile, built but not shown; null when the profile is
		/// missing or has no pages. Outside the main popup, a click on it that doesn't move it opens
		/// the player's main popup instead.
		/// </summary>
		public static Window GetAssignedPopupWindow(int assignedPopupId, StatisticsViewData data, StatisticsViewContext context)
		{
			var popupProfile = assignedPopupId.GetEntity<PopupProfile>();
			if (popupProfile == null || popupProfile.Popup.StatPages.Count == 0)
				return null;

			var mainPopupLogical = new MainPopupLogical(data, context, popupProfile);
			var popupLogical = new PopupWindowLogical(mainPopupLogical);
			var window = (Window)popupLogical.GetRootView();
			window.Title = data.Nickname;
			popupLogical.RootView = window;
			ManualTreeHelper.SetLogicalView(window, popupLogical);
			ManualPopupHelper.InitializePopup(window, popupLogical, mainPopupLogical);
			if (!context.IsMainPopup)
				window.ToOpenMainPopupOnClickWithoutMove(data.Player, data.GameTypeOption, context.Clone(), data.CurrentHand);
			return window;
		}

		/// <summary>
		/// The filter's description and value, with its preflop diagram (preflop filter) or its hands
		/// (others); null when the filter is missing.
		/// </summary>
		public static Window GetFilterStatPopupWindow(StatCellContent cellContent, StatisticsViewData data, StatisticsViewContext context)
		{
			var filter = cellContent.EntityId.GetEntity<Filter>();
			if (filter == null)
				return null;

			context.IsStatsPopup = true;
			var stat = StatValueHelper.GetStatValue(data.StatData?.Cases ?? 0, data.StatData?.Opportunities ?? 0);
			var diagram = filter.IsPreflopFilter()
				? (FrameworkElementLogical)new PreflopDiagramViewLogical(new PreflopDiagramOptions { FilterId = filter.Id, SizeId = 1 }, data, context)
				: new HandsContainerViewLogical(data, context, filter, new Size(450, 400), false, null);
			var content = new StackPanel
			{
				Children =
				{
					filter.GetDescriptionView(false),
					new TextBlock { Text = $"{StatValueHelper.AddPrecedingZeroIfNeeded(stat.ValueString, context)} ({stat.Cases}/{stat.Opps})", Margin = new Thickness(0, 4, 0, 4) }.WithFontOptions(FontOptions.Default),
					ManualTreeHelper.BuildVisualTree(null, diagram)
				}
			};
			return PopupWindow.Create(content).ToMoveWindowByLeftMouse();
		}

		/// <summary>
		/// A left click on the element opens the assigned popup near the mouse.
		/// </summary>
		public static void AssignPopupOnClick(FrameworkElement element, int assignedPopupId, StatisticsViewData data, StatisticsViewContext context)
		{
			element.MouseLeftButtonUp += (s, e) =>
			{
				var window = GetAssignedPopupWindow(assignedPopupId, data, context);
				if (window == null)
					return;
				window.SetToOpenNearMouseToFitMonitor(-50, -75);
				window.Show();
				e.Handled = true;
			};
		}
	}
}
