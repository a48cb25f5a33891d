using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Common
{
    /// <summary>
    /// Lets the user drag an element inside its parent with the chosen mouse buttons: the element's
    /// margin follows the mouse, and the Moved event reports each shift (or the whole drag on release).
    /// </summary>
    public static class MovingHelper
    {
        public enum ContainerTypes
        {
            /// <summary>Shifts the left and top margin, keeping the right and bottom one.</summary>
            Inner,
            /// <summary>Places the element by its left and top margin, with no right or bottom one.</summary>
            ParentWithoutMargin
        }

        public delegate void MovedEventHandler(object sender, MovedEventArgs e);

        public class MovedEventArgs : RoutedEventArgs
        {
            public Point Delta;

            public MovedEventArgs(RoutedEvent routedEvent, object source, Point delta) : base(routedEvent, source)
            {
                Delta = delta;
            }
        }

        private class DragState
        {
            public Point Last;
            public Point Total;
        }

        /// <summary>
        /// Direct routing: the event is raised only on the moved element itself and does not
        /// bubble.
        /// </summary>
        public static readonly RoutedEvent MovedEvent = EventManager.RegisterRoutedEvent("Moved", RoutingStrategy.Direct, typeof(MovedEventHandler), typeof(MovingHelper));

        public static readonly DependencyProperty EnabledProperty = DependencyProperty.RegisterAttached("Enabled", typeof(bool), typeof(MovingHelper), new PropertyMetadata(false, OnEnabledChanged));
        public static readonly DependencyProperty ContainerTypeProperty = DependencyProperty.RegisterAttached("ContainerType", typeof(ContainerTypes), typeof(MovingHelper), new PropertyMetadata(ContainerTypes.Inner));
        public static readonly DependencyProperty MoveByLeftMouseProperty = DependencyProperty.RegisterAttached("MoveByLeftMouse", typeof(bool), typeof(MovingHelper), new PropertyMetadata(false));
        public static readonly DependencyProperty MoveByRightMouseProperty = DependencyProperty.RegisterAttached("MoveByRightMouse", typeof(bool), typeof(MovingHelper), new PropertyMetadata(false));
        public static readonly DependencyProperty SubsribeOnPreviewEventsProperty = DependencyProperty.RegisterAttached("SubsribeOnPreviewEvents", typeof(bool), typeof(MovingHelper), new PropertyMetadata(false));
        /// <summary>
        /// Capture is on by default, so the element keeps getting mouse moves after the pointer
        /// leaves it during a drag.
        /// </summary>
        public static readonly DependencyProperty AllowCaptureMouseProperty = DependencyProperty.RegisterAttached("AllowCaptureMouse", typeof(bool), typeof(MovingHelper), new PropertyMetadata(true));
        /// <summary>
        /// When true, Moved fires on every step with that step's shift. When false, it fires once
        /// on release with the total shift.
        /// </summary>
        public static readonly DependencyProperty PublishBoolEventContinuoslyProperty = DependencyProperty.RegisterAttached("PublishBoolEventContinuosly", typeof(bool), typeof(MovingHelper), new PropertyMetadata(false));
        /// <summary>
        /// Checked only when a drag starts.
        /// </summary>
        public static readonly DependencyProperty ConditionProperty = DependencyProperty.RegisterAttached("Condition", typeof(Func<bool>), typeof(MovingHelper), new PropertyMetadata(null));
        /// <summary>
        /// Set only while a drag is in progress. It is cleared when the drag ends.
        /// </summary>
        private static readonly DependencyProperty DragStateProperty = DependencyProperty.RegisterAttached("DragState", typeof(DragState), typeof(MovingHelper), new PropertyMetadata(null));

        public static void SetEnabled(UIElement el, bool value) => el.SetValue(EnabledProperty, value);
        public static void SetContainerType(UIElement el, ContainerTypes value) => el.SetValue(ContainerTypeProperty, value);
        public static void SetMoveByLeftMouse(UIElement el, bool value) => el.SetValue(MoveByLeftMouseProperty, value);
        public static void SetMoveByRightMouse(UIElement el, bool value) => el.SetValue(MoveByRightMouseProperty, value);
        public static void SetSubsribeOnPreviewEvents(UIElement el, bool value) => el.SetValue(SubsribeOnPreviewEventsProperty, value);
        public static void SetAllowCaptureMouse(UIElement el, bool value) => el.SetValue(AllowCaptureMouseProperty, value);
        public static void SetPublishBoolEventContinuosly(UIElement el, bool value) => el.SetValue(PublishBoolEventContinuoslyProperty, value);
        public static void SetCondition(UIElement el, Func<bool> value) => el.SetValue(ConditionProperty, value);
        public static void AddMovedHandler(UIElement el, MovedEventHandler handler) => el.AddHandler(MovedEvent, handler);

        private static void OnEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var el = (UIElement)d;
            // Handlers are removed first so that enabling twice never subscribes twice.
            el.PreviewMouseDown -= OnPreviewMouseDown;
            el.MouseDown -= OnMouseDown;
            el.PreviewMouseMove -= OnMouseMove;
            el.PreviewMouseUp -= OnMouseUp;
            if (!(bool)e.NewValue)
                return;
            el.PreviewMouseDown += OnPreviewMouseDown;
            // A child that handles MouseDown stops it from reaching this handler. The preview
            // option starts the drag before children see the press.
            el.MouseDown += OnMouseDown;
            el.PreviewMouseMove += OnMouseMove;
            el.PreviewMouseUp += OnMouseUp;
        }

        private static void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Exactly one of these two handlers starts a drag, depending on
            // SubsribeOnPreviewEvents.
            if ((bool)((UIElement)sender).GetValue(SubsribeOnPreviewEventsProperty))
                StartDrag((FrameworkElement)sender, e);
        }

        private static void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!(bool)((UIElement)sender).GetValue(SubsribeOnPreviewEventsProperty))
                StartDrag((FrameworkElement)sender, e);
        }

        private static void StartDrag(FrameworkElement el, MouseButtonEventArgs e)
        {
            // Only the left or right button can start a drag, each only when enabled for it.
            bool byButton = e.ChangedButton == MouseButton.Left ? (bool)el.GetValue(MoveByLeftMouseProperty)
                : e.ChangedButton == MouseButton.Right && (bool)el.GetValue(MoveByRightMouseProperty);
            var condition = (Func<bool>)el.GetValue(ConditionProperty);
            // Positions are taken relative to the visual parent, so an element with no parent
            // cannot be dragged.
            if (!byButton || (condition != null && !condition()) || !(VisualTreeHelper.GetParent(el) is IInputElement parent))
                return;

            // Measuring against the parent keeps the reference still while the element's own
            // margin moves.
            el.SetValue(DragStateProperty, new DragState { Last = e.GetPosition(parent) });
            if ((bool)el.GetValue(AllowCaptureMouseProperty))
                el.CaptureMouse();
        }

        private static void OnMouseMove(object sender, MouseEventArgs e)
        {
            var el = (FrameworkElement)sender;
            var state = (DragState)el.GetValue(DragStateProperty);
            if (state == null || !(VisualTreeHelper.GetParent(el) is IInputElement parent))
                return;
            // Both buttons up ends the drag, even if the release was never seen as a MouseUp.
            if (e.LeftButton == MouseButtonState.Released && e.RightButton == MouseButtonState.Released)
            {
                EndDrag(el, state);
                return;
            }

            Point position = e.GetPosition(parent);
            var delta = new Point(position.X - state.Last.X, position.Y - state.Last.Y);
            // Moves of zero are dropped, so Moved never reports a zero shift.
            if (delta.X == 0 && delta.Y == 0)
                return;

            state.Last = position;
            // Last (10, 10) and position (13, 8) give a delta of (3, -2): Left grows by 3 and Top
            // shrinks by 2.
            state.Total = new Point(state.Total.X + delta.X, state.Total.Y + delta.Y);
            Thickness m = el.Margin;
            // ParentWithoutMargin zeroes the right and bottom margin, so only left and top place
            // the element.
            el.Margin = (ContainerTypes)el.GetValue(ContainerTypeProperty) == ContainerTypes.Inner
                ? new Thickness(m.Left + delta.X, m.Top + delta.Y, m.Right, m.Bottom)
                : new Thickness(m.Left + delta.X, m.Top + delta.Y, 0, 0);

            if ((bool)el.GetValue(PublishBoolEventContinuoslyProperty))
                el.RaiseEvent(new MovedEventArgs(MovedEvent, el, delta));
        }

        private static void OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            var el = (FrameworkElement)sender;
            var state = (DragState)el.GetValue(DragStateProperty);
            if (state != null)
                EndDrag(el, state);
        }

        private static void EndDrag(FrameworkElement el, DragState state)
        {
            // State is cleared before capture is released, so any later move finds no drag.
            el.ClearValue(DragStateProperty);
            if (el.IsMouseCaptured)
                el.ReleaseMouseCapture();
            // In once-per-drag mode, a drag that ends where it started raises no event.
            if (!(bool)el.GetValue(PublishBoolEventContinuoslyProperty) && (state.Total.X != 0 || state.Total.Y != 0))
                el.RaiseEvent(new MovedEventArgs(MovedEvent, el, state.Total));
        }
    }
}
