/*
 * Routes mouse presses on elements to selection scopes. Enabled hooks the tunnelling preview
 * presses and EnableByBubble hooks the bubbling ones, and both call the same handlers. A right
 * press counts as a left one only where ToSelectOnRightClick is true. For each press, the handler
 * collects ISelectionScope data contexts from the clicked element outward, finds the clicked
 * ISelectable and offers it to the scopes innermost first, stopping once one marks the args
 * Handled. A static field remembers the last handled event args, so other elements receiving the
 * same routed event skip it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common;

namespace ZenreVex.Common
{
    public class SelectableController
    {
        public static readonly DependencyProperty EnabledProperty = DependencyProperty.RegisterAttached(
            "Enabled", typeof(bool), typeof(SelectableController), new PropertyMetadata(false, (d, _) =>
            {
                // The callback does not look at the new value, so every change of the property
                // adds this pair of handlers.
                d.Cast<UIElement>().PreviewMouseLeftButtonDown += (s, e) => MouseLeft(s, e);
                d.Cast<UIElement>().PreviewMouseRightButtonDown += (s, e) => MouseRight(s, e);
            }));

        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.RegisterAttached(
            "IsSelected", typeof(bool), typeof(SelectableController), new PropertyMetadata(false));

        public static readonly DependencyProperty ToSelectOnRightClickProperty = DependencyProperty.RegisterAttached(
            "ToSelectOnRightClick", typeof(bool), typeof(SelectableController), new PropertyMetadata(false));

        public static readonly DependencyProperty EnableByBubbleProperty = DependencyProperty.RegisterAttached(
            "EnableByBubble", typeof(bool), typeof(SelectableController), new PropertyMetadata(false, (d, _) =>
            {
                d.Cast<UIElement>().MouseLeftButtonDown += (s, e) => MouseLeft(s, e);
                d.Cast<UIElement>().MouseRightButtonDown += (s, e) => MouseRight(s, e);
            }));

        /// <summary>
        /// This field is static and shared by every element. It holds the args last marked Handled,
        /// so when the same routed args reach an outer element that also has handlers, MouseLeft
        /// returns at once.
        /// </summary>
        private static MouseButtonEventArgs latestEvent_;
        
        public static bool GetEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnabledProperty);
        }

        public static void SetEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(EnabledProperty, value);
        }

        public static bool GetIsSelected(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsSelectedProperty);
        }

        public static void SetIsSelected(DependencyObject obj, bool value)
        {
            obj.SetValue(IsSelectedProperty, value);
        }

        public static bool GetToSelectOnRightClick(DependencyObject obj)
        {
            return (bool)obj.GetValue(ToSelectOnRightClickProperty);
        }

        public static void SetToSelectOnRightClick(DependencyObject obj, bool value)
        {
            obj.SetValue(ToSelectOnRightClickProperty, value);
        }

        public static bool GetEnableByBubble(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnableByBubbleProperty);
        }

        public static void SetEnableByBubble(DependencyObject obj, bool value)
        {
            obj.SetValue(EnableByBubbleProperty, value);
        }

        private static void MouseRight(object sender, MouseButtonEventArgs e)
        {
            // With the flag unset, a right press is ignored here entirely.
            if (GetToSelectOnRightClick(sender as DependencyObject))
                MouseLeft(sender, e);
        }

        private static void MouseLeft(object sender, MouseButtonEventArgs e)
        {
            // the event was already handled by a nested selectable
            if (latestEvent_ == e)
                return;

            // get all the selection scopes - the first in the list is the most nested one
            var scopes = (e.OriginalSource as FrameworkElement ?? sender as FrameworkElement).FindAllParentsDataContexts<ISelectionScope>();

            // check whether clicked to the view itself
            if ((e.OriginalSource as FrameworkElement)?.DataContext is ISelectionScope)
                scopes.Insert(0, e.OriginalSource.Cast<FrameworkElement>().DataContext as ISelectionScope);

            // Scopes are tried in list order. For example, with [inner, outer], if inner sets
            // Handled, outer is never asked.
            foreach (var scope in scopes)
            {
                object control;

                // OriginalSource is used when it is a UIElement. Otherwise, for example for a
                // content element such as a Run, the handler falls back to the sender.
                control = e.OriginalSource is UIElement ? e.OriginalSource : sender;

                ISelectable selectable;

                // find the control we clicked on
                if (control is ISelectable)
                    selectable = control as ISelectable;
                else
                    selectable = control.Cast<UIElement>().FindParentsDataContext<ISelectable>();

                // skip if we didn't click on selectable
                if (selectable == null)
                    continue;

                // Only the element whose own DataContext is the clicked selectable goes on. Other
                // elements that receive the same event move on to the next scope without notifying
                // anyone.
                if (!ReferenceEquals(selectable, sender.Cast<FrameworkElement>().DataContext))
                    continue;

                // create selection initiated args event
                var initArgs = new SelectionInitiatedArgs(selectable,
                    Keyboard.Modifiers == ModifierKeys.Control, Keyboard.Modifiers == ModifierKeys.Shift,
                    Mouse.RightButton == MouseButtonState.Pressed);

                // notify clicked children
                scope.OnSelectionInitiated(initArgs);

                // block following scopes if handled
                if (initArgs.Handled)
                {
                    // Recording the args lets later elements on the route recognise this press as
                    // already handled.
                    latestEvent_ = e;
                    return;
                }
            }
        }
    }
}
