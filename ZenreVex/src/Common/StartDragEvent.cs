/*
 * Turns mouse presses and moves into two routed events: a tunneling PreviewDragInitiated and a
 * bubbling DragInitiated. They are raised once the pointer moves past the system minimum drag
 * distance while the chosen button is held. Setting the attached Enabled property hooks the
 * element's button handlers when it loads, using the right or left button according to
 * DragByRightMouse. Button-down handlers record the start point and subscribe the move handlers,
 * each move runs the distance check, and button-up handlers unsubscribe and reset. The start point
 * and button flags are static, so all elements using this class share them.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Common;

namespace ZenreVex.Common
{
    public class StartDragEvent
    {
        /// <summary>
        /// Bubbles up from the element. It is raised from the MouseMove handler, which then removes
        /// the move handlers, so one press raises it at most once.
        /// </summary>
        public static readonly RoutedEvent DragInitiatedEvent = EventManager.RegisterRoutedEvent(
            "DragInitiated",
            RoutingStrategy.Bubble,
            typeof (RoutedEventHandler),
            typeof (StartDragEvent));

        /// <summary>
        /// Tunnels down to the element. It is raised from the PreviewMouseMove handler, so on the
        /// move that crosses the distance it reaches handlers before DragInitiated.
        /// </summary>
        public static readonly RoutedEvent PreviewDragInitiatedEvent = EventManager.RegisterRoutedEvent(
            "PreviewDragInitiated",
            RoutingStrategy.Tunnel,
            typeof (RoutedEventHandler),
            typeof (StartDragEvent));

        /// <summary>
        /// When true on the mouse's original source, or on an ancestor met before the enabled
        /// element, the distance check returns false and no drag starts.
        /// </summary>
        public static readonly DependencyProperty IsBlockedProperty = DependencyProperty.RegisterAttached(
            "IsBlocked",
            typeof (bool),
            typeof (StartDragEvent),
            new PropertyMetadata(false));

        /// <summary>
        /// A per-element guard so that repeated button-down events add the two move handlers only
        /// once, and unsubscribing removes them only if they were added.
        /// </summary>
        public static readonly DependencyProperty SubscribedToMouseMoveProperty = DependencyProperty.RegisterAttached(
            "SubscribedToMouseMove",
            typeof (bool),
            typeof (StartDragEvent),
            new PropertyMetadata(false));

        /// <summary>
        /// The change callback does not wire handlers itself; it adds a Loaded handler that does.
        /// </summary>
        public static readonly DependencyProperty EnabledProperty = DependencyProperty.RegisterAttached(
            "Enabled",
            typeof (bool),
            typeof (StartDragEvent),
            new PropertyMetadata(false, OnEnabledChanged));

        /// <summary>
        /// Read when the element loads to choose which button's handlers are wired, and read again
        /// in the right-button handlers and in the distance check.
        /// </summary>
        public static readonly DependencyProperty DragByRightMouseProperty = DependencyProperty.RegisterAttached(
            "DragByRightMouse",
            typeof (bool),
            typeof (StartDragEvent),
            new PropertyMetadata(false));

        /// <summary>
        /// Window-relative press position, taken with GetPosition(null). Button-up handlers reset
        /// it to (0,0).
        /// </summary>
        private static Point _pointDown;
        /// <summary>
        /// Set by the preview button-down and cleared by the preview button-up, so a move counts
        /// only if the press began on this element.
        /// </summary>
        private static bool _mouseleftstate;
        private static bool _mouserightstate;

        /// <summary>
        /// Follows the Add/Remove handler naming WPF uses for attached events in XAML. A
        /// non-UIElement is silently ignored.
        /// </summary>
        public static void AddDragInitiatedHandler(DependencyObject d, RoutedEventHandler handler)
        {
            var uie = d as UIElement;

            if (uie != null)
            {
                uie.AddHandler(DragInitiatedEvent, handler);
            }
        }

        public static void AddPreviewDragInitiatedHandler(DependencyObject d, RoutedEventHandler handler)
        {
            var uie = d as UIElement;

            if (uie != null)
            {
                uie.AddHandler(PreviewDragInitiatedEvent, handler);
            }
        }

        public static bool GetIsBlocked(DependencyObject obj)
        {
            return (bool) obj.GetValue(IsBlockedProperty);
        }

        public static void SetIsBlocked(DependencyObject obj, bool value)
        {
            obj.SetValue(IsBlockedProperty, value);
        }

        public static bool GetSubscribedToMouseMove(DependencyObject obj)
        {
            return (bool) obj.GetValue(SubscribedToMouseMoveProperty);
        }

        public static void SetSubscribedToMouseMove(DependencyObject obj, bool value)
        {
            obj.SetValue(SubscribedToMouseMoveProperty, value);
        }

        public static void RemoveDragInitiatedrHandler(DependencyObject d, RoutedEventHandler handler)
        {
            var uie = d as UIElement;

            if (uie != null)
            {
                uie.RemoveHandler(DragInitiatedEvent, handler);
            }
        }

        public static bool GetEnabled(DependencyObject obj)
        {
            return (bool) obj.GetValue(EnabledProperty);
        }

        public static void SetEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(EnabledProperty, value);
        }

        public static bool GetDragByRightMouse(DependencyObject obj)
        {
            return (bool) obj.GetValue(DragByRightMouseProperty);
        }

        public static void SetDragByRightMouse(DependencyObject obj, bool value)
        {
            obj.SetValue(DragByRightMouseProperty, value);
        }

        /// <summary>
        /// The handlers are attached inside Loaded, so they do not exist until the element has
        /// loaded.
        /// </summary>
        private static void OnEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var el = d as FrameworkElement;
            el.Loaded += delegate
            {
                if (GetDragByRightMouse(el))
                {
                    el.MouseRightButtonDown += ElOnMouseRightButtonDown;
                    el.PreviewMouseRightButtonDown += ElOnPreviewMouseRightButtonDown;
                    el.PreviewMouseRightButtonUp += ElOnPreviewMouseRightButtonUp;
                }
                else
                {
                    el.MouseLeftButtonDown += ElOnMouseLeftButtonDown;
                    el.PreviewMouseLeftButtonDown += ElOnPreviewMouseLeftButtonDown;
                    el.PreviewMouseLeftButtonUp += ElOnPreviewMouseLeftButtonUp;
                }
            };
        }

        /// <summary>
        /// Example: a press at (100,100) and a move to (103,100) give diff.X = -3. If the
        /// horizontal minimum were 4 this returns false, while a move to (105,100) returns true.
        /// Either axis alone can exceed its limit.
        /// </summary>
        private static bool IsDragDistanceExceeded(object sender, MouseEventArgs e)
        {
            var element = sender as UIElement;
            var point = e.GetPosition(null);
            var diff = _pointDown - point;

            if ((GetDragByRightMouse(element) && e.RightButton == MouseButtonState.Pressed && _mouserightstate) ||
                (e.LeftButton == MouseButtonState.Pressed && _mouseleftstate))
            {
                //Cheching is blocked by another UI Element
                if (GetIsBlocked(e.OriginalSource as DependencyObject))
                    return false;

                // Looks for the nearest ancestor of the source that is either blocked or is the
                // enabled element itself. A blocked element found first cancels the drag, while
                // reaching the element lets the check go on.
                if (e.OriginalSource != sender && e.OriginalSource is UIElement)
                {
                    var parent =
                        e.OriginalSource.Cast<UIElement>()
                            .FindParent(x => GetIsBlocked(x) || Equals(x, element));
                    if (parent != null && !Equals(parent, element) && GetIsBlocked(parent))
                        return false;
                }

                if (Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance ||
                    Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Records the start point and marks the left press; the press flag is what lets
        /// IsDragDistanceExceeded pass for the left button.
        /// </summary>
        private static void ElOnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            SubscribeToMouseMove(sender);
            _pointDown = e.GetPosition(null);
            _mouseleftstate = true;
        }

        /// <summary>
        /// Also subscribes and records the point on the bubbling pass; the subscription guard makes
        /// the second subscribe a no-op.
        /// </summary>
        private static void ElOnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            SubscribeToMouseMove(sender);
            _pointDown = e.GetPosition(null);
        }

        private static void ElOnMouseMove(object sender, MouseEventArgs e)
        {
            if (IsDragDistanceExceeded(sender, e))
            {
                (sender as UIElement).RaiseEvent(new RoutedEventArgs(PreviewDragInitiatedEvent, sender));
            }
        }

        /// <summary>
        /// Unsubscribing right after raising the event keeps later moves in the same press from
        /// raising DragInitiated again.
        /// </summary>
        private static void ElOnMouseMoveRaiseDrag(object sender, MouseEventArgs e)
        {
            if (IsDragDistanceExceeded(sender, e))
            {
                (sender as UIElement).RaiseEvent(new RoutedEventArgs(DragInitiatedEvent, sender));
                UnsubscribeFromMouseMove(sender);
            }
        }

        /// <summary>
        /// Unlike the left-button handlers, these check DragByRightMouse again before subscribing.
        /// </summary>
        private static void ElOnMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (GetDragByRightMouse(sender as DependencyObject))
            {
                SubscribeToMouseMove(sender);
            }

            _pointDown = e.GetPosition(null);
        }

        /// <summary>
        /// Resetting the point and flag ends the press, so later moves fail the distance check
        /// until the next press.
        /// </summary>
        private static void ElOnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            UnsubscribeFromMouseMove(sender);
            _mouseleftstate = false;
            _pointDown = new Point();
        }

        private static void ElOnPreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (GetDragByRightMouse(sender as DependencyObject))
            {
                UnsubscribeFromMouseMove(sender);
            }

            _mouserightstate = false;
            _pointDown = new Point();
        }

        /// <summary>
        /// Sets the right-press flag that the distance check requires, together with
        /// DragByRightMouse and a pressed right button.
        /// </summary>
        private static void ElOnPreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (GetDragByRightMouse(sender as DependencyObject))
            {
                SubscribeToMouseMove(sender);
            }

            _pointDown = e.GetPosition(null);
            _mouserightstate = true;
        }

        /// <summary>
        /// Attaches both the preview and bubbling move handlers together, so PreviewDragInitiated
        /// and DragInitiated come from the same subscription.
        /// </summary>
        private static void SubscribeToMouseMove(object target)
        {
            var el = (UIElement) target;
            if (!GetSubscribedToMouseMove(el))
            {
                el.MouseMove += ElOnMouseMoveRaiseDrag;
                el.PreviewMouseMove += ElOnMouseMove;
                SetSubscribedToMouseMove(el, true);
            }
        }

        private static void UnsubscribeFromMouseMove(object target)
        {
            var el = (UIElement) target;
            if (GetSubscribedToMouseMove(el))
            {
                el.MouseMove -= ElOnMouseMoveRaiseDrag;
                el.PreviewMouseMove -= ElOnMouseMove;
                SetSubscribedToMouseMove(el, false);
            }
        }
    }
}
