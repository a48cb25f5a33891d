/*
 * Builds a draggable HUD menu for one table and keeps menus with matching HUD settings moving
 * together. When a menu is dragged, Moved turns the drag into a delta relative to the table's
 * client area and publishes it as a HudMenuMoved event. Each HudMenuLogical subscribes to that
 * event in its constructor. Other menus whose HudDeltaParams match apply the same relative delta,
 * measured against their own table's area.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.Hud.Helpers;
using ZenreVex.Model;


namespace ZenreVex.Hud;

public class HudMenuLogical : FrameworkElementLogical
{
    #region Declare Fields

    private readonly StatisticsViewContext statisticsViewContext;

    #endregion

    public HudMenuLogical(StatisticsViewContext statisticsViewContext)
    {
        this.statisticsViewContext = statisticsViewContext;
        Workflow.EventAggregator.GetEvent<HudMenuMoved>().Subscribe(OnHudMenuMoved);
    }

    #region Properties

    /// <summary>
    /// GetRootView reads these values when it builds the view model, so they must be set before
    /// that call.
    /// </summary>
    public GameTypeOption GameType { get; set; }
    public int HudProfileId { get; set; }
    public ISwitchProfileDialogObserver ISwitchProfileDialogObserver { get; set; }
    public HudDeltaParams HudDeltaParams { get; set; }
    public IntPtr TableHwnd { get; set; }

    public bool IsReplayer { get; set; }

    #endregion

    #region Methods

    public override FrameworkElement GetRootView()
    {
        var view = new HudMenuView
        {
            DataContext = new HudMenuViewModel(GameType, HudProfileId, ISwitchProfileDialogObserver, TableHwnd),
            Background = "#01000000".ToBrush()
        };

        // Makes the view draggable with the left mouse and routes each reported move to Moved.
        MovingHelper.SetEnabled(view, true);
        MovingHelper.SetContainerType(view, MovingHelper.ContainerTypes.Inner);
        MovingHelper.SetMoveByLeftMouse(view, true);
        MovingHelper.SetSubsribeOnPreviewEvents(view, true);
        MovingHelper.SetAllowCaptureMouse(view, false);
        MovingHelper.SetPublishBoolEventContinuosly(view, true);
        MovingHelper.AddMovedHandler(view, Moved);

        return view;
    }

    private void Moved(object sender, MovingHelper.MovedEventArgs args)
    {
        var vFrameworkElement = (FrameworkElement)sender;

        var winTableRect = statisticsViewContext.TableHudManager?.GetTablePrescaleClientArea();

        Grid parentGrid = vFrameworkElement.FindParent<Grid>();
        // Nothing is published when the HUD manager or table area is unavailable, or when the view
        // has no Grid parent.
        if (winTableRect.HasValue && parentGrid != null)
        {
            // fix delta
            var fixedDelta = HudMovingHelper.GetDeltaRelativeSize(winTableRect.Value, args.Delta);

            // protect HUD from moving outside
            if (HudMovingHelper.IsOutParentGrid(vFrameworkElement))
            {
                fixedDelta = fixedDelta.Shift(HudMovingHelper.ShiftToVisibleArea(vFrameworkElement, winTableRect.Value));
            }

            // Other menus receive this event, and OnHudMenuMoved drops it for the publisher
            // itself.
            Workflow.EventAggregator.GetEvent<HudMenuMoved>().Publish(new HudMenuMovedEventArgs {HudMenuLogical = this, Delta = fixedDelta});
        }
    }
    private void SetShiftPosition(HudMenuMovedEventArgs hudMenuMoved)
    {
        var deltaParams = hudMenuMoved.HudMenuLogical.HudDeltaParams;
        // A menu follows only when its delta parameters match apart from the replayer flag. A
        // replayer menu and a live-table menu move together only when the replayer synchronisation
        // setting is on.
        if (deltaParams.EqualsIgnoringIsReplayer(HudDeltaParams) && this != hudMenuMoved.HudMenuLogical)
        {
            if (Config.ConfigReplayer.I.SynscronizeHUDWithRealGame || IsReplayer == hudMenuMoved.HudMenuLogical.IsReplayer)
            {
                var winTableRect = statisticsViewContext.TableHudManager?.GetTablePrescaleClientArea();
                if (winTableRect.HasValue)
                {
                    // Because the delta is relative, applying it against this menu's own table
                    // area keeps the same proportional shift on tables of different sizes.
                    HudMovingHelper.ShiftByRelativeDelta(RootView, winTableRect.Value, hudMenuMoved.Delta);
                }
            }
        }
    }

    private void OnHudMenuMoved(HudMenuMovedEventArgs hudMenuMoved)
    {
        if (this != hudMenuMoved.HudMenuLogical)
            SetShiftPosition(hudMenuMoved);
    }
    #endregion

}
