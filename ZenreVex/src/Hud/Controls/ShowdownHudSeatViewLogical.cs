/*
 * Drives one seat's showdown overlay: it builds a view of the seat's cards and, when known, its
 * all-in equity. When the user drags that view, the move becomes a delta relative to the table
 * client area and is published through the event aggregator. Other seat views with equal
 * HudDeltaParams apply the same shift, so they move as a group. New seat info is accepted only for
 * the matching seat and sets RequiresUpdate.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.Hud.Entities;
using Common;
using static Common.Workflow;
using ZenreVex.Hud.Helpers;

namespace ZenreVex.Hud.Controls
{
	public class ShowdownHudSeatViewLogical
		: FrameworkElementLogical
	{

		private readonly int seatNmb;
		private readonly StatisticsViewContext viewContext;
		public readonly HudDeltaParams HudDeltaParams;

		private Entities.ShowdownSeatHudInfo seatHudInfo;

		public ShowdownHudSeatViewLogical(int seatNmb, StatisticsViewContext viewContext, HudDeltaParams hudDeltaParams, Entities.ShowdownSeatHudInfo seatHudInfo)
		{
			this.seatNmb = seatNmb;
			this.viewContext = viewContext;
			HudDeltaParams = hudDeltaParams;
			this.seatHudInfo = seatHudInfo;
			// Each instance subscribes, so it hears moves from every seat view, its own included;
			// the handler skips its own.
			EventAggregator.GetEvent<ShowdownSeatViewMoved>().Subscribe(OnShowdownSeatViewMoved);
		}

		public int SeatNmb
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.seatNmb;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnShowdownSeatHudInfoChanged(Entities.ShowdownSeatHudInfo info)
		{
			// Info for other seats is ignored.
			if (info.SeatNmb == this.SeatNmb)
			{
				this.seatHudInfo = info;
				base.RequiresUpdate = true;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override FrameworkElement GetRootView()
		{
			// Null seat info or null cards produce no view.
			if (this.seatHudInfo?.Cards == null)
			{
				return null;
			}
			StackPanel stackPanel = new StackPanel().WithChildren(CardsStringToViewConverter.Convert(this.seatHudInfo.Cards.AbbreviationAhJs).PackIntoBorder("#323232".ToBrush(), 3.0).WithPadding(4.0));
			// Equity is shown only when present, rounded to a whole percent.
			double? equity = this.seatHudInfo.AllinEquity;
			if (equity.HasValue)
			{
				TextBlock equityText = new TextBlock();
				equityText.Text = string.Format("{0}%", this.seatHudInfo.AllinEquity.Value.Rounded(0));
				equityText.Foreground = Brushes.White;
				equityText.FontSize = 13.0;
				stackPanel.AddChild(equityText.AlignToCenter());
			}
			Border border = stackPanel.PackIntoBorder("#323232".ToBrush(), 0.7).WithPadding(4.0);
			// Dragging the border calls OnViewMoved.
			HudMovingHelper.BindToMovingEvents(border, new global::Common.MovingHelper.MovedEventHandler(this.OnViewMoved));
			border.ToolTip = this.seatHudInfo.Nickname;
			return this.SetProperties(border).HideAfterLoaded(8000);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnViewMoved(object sender, global::Common.MovingHelper.MovedEventArgs e)
		{
			FrameworkElement frameworkElement = (FrameworkElement)sender;
			TableHudManager tableHudManager = this.viewContext.TableHudManager;
			// A drag is ignored unless the table area is known and the element sits in a Grid.
			Rect? parentArea = tableHudManager != null ? tableHudManager.GetTablePrescaleClientArea() : null;
			if (!parentArea.HasValue || !(frameworkElement.Parent is Grid))
			{
				return;
			}
			// Turns the drag into a delta relative to the table area, the form that
			// ShiftByRelativeDelta applies in the other views.
			Point delta = HudMovingHelper.GetDeltaRelativeSize(parentArea.Value, e.Delta);
			// When dragged partly outside the grid, the delta gains the shift that brings the view
			// back into the visible area.
			if (HudMovingHelper.IsOutParentGrid(frameworkElement))
			{
				delta = PointExtensions.Shift(delta, HudMovingHelper.ShiftToVisibleArea(frameworkElement, parentArea.Value));
			}
			// Carrying this as ViewLogical lets receivers skip the sender.
			EventAggregator.GetEvent<ShowdownSeatViewMoved>().Publish(new ShowdownSeatViewMovedEventArgs
			{
				Delta = delta,
				ViewLogical = this
			});
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnShowdownSeatViewMoved(ShowdownSeatViewMovedEventArgs a)
		{
			// Skips views not built yet and the publishing view, which the drag has already moved.
			if (this.RootView == null || a.ViewLogical == this)
			{
				return;
			}
			HudDeltaParams hudDeltaParams = a.ViewLogical.HudDeltaParams;
			// Only views whose HudDeltaParams equal the sender's follow the move.
			if (!hudDeltaParams.Equals(this.HudDeltaParams))
			{
				return;
			}
			Rect? tablePrescaleClientArea = this.viewContext.TableHudManager?.GetTablePrescaleClientArea();
			if (!tablePrescaleClientArea.HasValue)
			{
				return;
			}
			HudMovingHelper.ShiftByRelativeDelta(base.RootView, tablePrescaleClientArea.Value, a.Delta);
		}

	}
}
