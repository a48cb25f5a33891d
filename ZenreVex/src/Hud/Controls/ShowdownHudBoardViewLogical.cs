/*
 * Builds a draggable board-cards view for the showdown HUD and keeps sibling board views moving
 * together. The constructor subscribes to ShowdownBoardViewMoved. OnBoardChanged stores new cards
 * and flags an update, and GetRootView turns the stored string into a bordered view wired to drag
 * events. When one view is dragged, the first OnHudMoved converts the pixel move to table-relative
 * units, pulls the view back inside its grid if needed, and publishes that delta. The second
 * OnHudMoved then shifts every other instance whose HudDeltaParams are equal.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using Common;
using static Common.Workflow;

using ZenreVex.Common;
using ZenreVex.DataView;

using ZenreVex.Hud.Helpers;

using JetBrains.Annotations;


namespace ZenreVex.Hud.Controls
{
    public class ShowdownHudBoardViewLogical : FrameworkElementLogical
    {
        private string board;

        readonly HudDeltaParams hudDeltaParams;
        public HudDeltaParams HudDeltaParams => hudDeltaParams;

        readonly StatisticsViewContext statsViewCtx;

        public ShowdownHudBoardViewLogical(string board, StatisticsViewContext statsViewCtx, HudDeltaParams hudDeltaParams)
        {
            this.board = board;
            this.statsViewCtx = statsViewCtx;
            this.hudDeltaParams = hudDeltaParams;
            EventAggregator.GetEvent<ShowdownBoardViewMoved>().Subscribe(OnHudMoved);
        }

        #region Methods

        public void OnBoardChanged(string board)
        {
            // A null board is ignored, so the previous cards stay in place and no update is
            // requested.
            if (board == null)
                return;

            RequiresUpdate = true;

            this.board = board;
        }

        [CanBeNull]
        public override FrameworkElement GetRootView()
        {
            Border view = null;

            if (string.IsNullOrWhiteSpace(board))
                return null;

            view = CardsStringToViewConverter.Convert(board)
                        .HideAfterLoaded(8000)
                        .WithMargin(4, 2, 4, 2)
                        .PackIntoBorder(
                            "#323232".ToBrush(),
                            3);

            HudMovingHelper.BindToMovingEvents(view, OnHudMoved);

            return SetProperties(view);
        }

        private void OnHudMoved(object sender, MovingHelper.MovedEventArgs args)
        {
            FrameworkElement view = (FrameworkElement)sender;
            Rect? tableArea = statsViewCtx.TableHudManager?.GetTablePrescaleClientArea();

            if (!tableArea.HasValue || !(view.Parent is Grid))
                return;

            // Dividing by the table size makes the delta independent of this table's pixel size,
            // so each receiver rescales it with its own table area.
            Point delta = HudMovingHelper.GetDeltaRelativeSize(tableArea.Value, args.Delta);

            if (HudMovingHelper.IsOutParentGrid(view))
                delta = delta.Shift(HudMovingHelper.ShiftToVisibleArea(view, tableArea.Value));

            EventAggregator.GetEvent<ShowdownBoardViewMoved>().Publish(
                new ShowdownBoardViewMovedEventArgs()
                {
                    Delta = delta,
                    ViewLogical = this,
                });
        }

        private void OnHudMoved(ShowdownBoardViewMovedEventArgs args)
        {
            // Skipping the publisher avoids moving the dragged view a second time, and a view that
            // was never built has nothing to shift.
            if (RootView == null || args.ViewLogical == this)
                return;

            if (!args.ViewLogical.HudDeltaParams.Equals(HudDeltaParams))
                return;

            Rect? tableArea = statsViewCtx.TableHudManager?.GetTablePrescaleClientArea();

            if (tableArea.HasValue)
                HudMovingHelper.ShiftByRelativeDelta(RootView, tableArea.Value, args.Delta);
        }
        #endregion
    }
}
