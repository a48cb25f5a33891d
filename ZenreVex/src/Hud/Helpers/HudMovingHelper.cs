/*
 * Static helpers for dragging HUD elements inside a table's grid, working in two units: pixel
 * margins on the element, and deltas as fractions of the table's client area. BindToMovingEvents
 * attaches a move handler and enables dragging with either mouse button, only while the HUD is not
 * locked in config. GetDeltaRelativeSize turns a pixel move into fractions, and
 * ShiftByRelativeDelta turns fractions back into pixels for another table. IsOutParentGrid and
 * ShiftToVisibleArea detect and undo a drag past the grid edge.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using Common;

using ZenreVex.Config;
using ZenreVex.Hud;


namespace ZenreVex.Hud.Helpers
{
    public class HudMovingHelper
    {
        #region Methods

        public static void BindToMovingEvents(UIElement el, MovingHelper.MovedEventHandler handler)
        {
            MovingHelper.AddMovedHandler(el, handler);
            MovingHelper.SetEnabled(el, true);
            MovingHelper.SetMoveByLeftMouse(el, true);
            MovingHelper.SetMoveByRightMouse(el, true);
            MovingHelper.SetContainerType(el, MovingHelper.ContainerTypes.ParentWithoutMargin);
            MovingHelper.SetCondition(el, () => !ConfigHudGeneral.I.IsHudLocked);
            MovingHelper.SetPublishBoolEventContinuosly(el, true);
        }

        public static Point GetDeltaRelativeSize(Rect tableArea, Point delta)
        {
            return new Point(delta.X / tableArea.Width, delta.Y / tableArea.Height);
        }

        public static bool IsOutParentGrid(FrameworkElement el)
        {
            Grid parentGrid = el.FindParent<Grid>();

            if (parentGrid == null)
                throw new InvalidOperationException("Parent grid can't be null");

            // Inside means a non-negative margin, with the last pixel column and row (margin plus
            // size minus 1) not past the grid size.
            if (el.Margin.Left >= 0 && el.Margin.Top >= 0 &&
                el.Margin.Left + el.ActualWidth - 1 <= parentGrid.ActualWidth &&
                el.Margin.Top + el.ActualHeight - 1 <= parentGrid.ActualHeight)
                return false;

            return true;
        }

        public static Point ShiftToVisibleArea(FrameworkElement el, Rect tableArea)
        {
            Grid parentGrid = el.FindParent<Grid>();

            if (parentGrid == null)
                throw new InvalidOperationException("Parent grid can't be null");

            Thickness start = el.Margin;
            // The margin is clamped to 0..grid size minus element size minus 2, and the right and
            // bottom margins are dropped. For example, with a 500-wide grid, a 100-wide element
            // and Left 450, Left becomes 398, so the returned X is -52 divided by the table width.
            el.Margin = new Thickness(
                Math.Min(parentGrid.ActualWidth - el.ActualWidth - 2, Math.Max(0, el.Margin.Left)),
                Math.Min(parentGrid.ActualHeight - el.ActualHeight - 2, Math.Max(0, el.Margin.Top)),
                0, 0);

            return new Point((el.Margin.Left - start.Left) / tableArea.Width, (el.Margin.Top - start.Top) / tableArea.Height);
        }

        /// <summary>
        /// Shifts element by table relative delta
        /// </summary>
        /// <param name="delta">Delta in 0..1 range</param>
        public static void ShiftByRelativeDelta(FrameworkElement el, Rect tableArea, Point delta)
        {
            if (el == null)
                return;

            el.ShiftMargin(tableArea.Width * delta.X, tableArea.Height * delta.Y);
        }

        #endregion
    }
}
