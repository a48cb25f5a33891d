/*
 * Scrolls an ItemsControl so a given item sits in the middle of its viewport. ScrollToCenterOfView
 * tries ScrollIntoViewCenter at once. If the item has no container yet, or no
 * ScrollContentPresenter sits above it, a ListView is first asked to bring the item into view and
 * a second attempt is queued on the dispatcher. ScrollIntoViewCenter finds the scrolling element,
 * computes the item's centre in extent coordinates and passes it to GetIdealOffset for clamping.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Threading;

namespace ZenreVex.Common.Extensions
{
    public static class ItemsControlExtensions
    {
        public static void ScrollToCenterOfView(this ItemsControl itemsControl, object item)
        {
            if (ScrollIntoViewCenter(itemsControl, item) == false)
            {
                if (itemsControl is ListView lv)
                    lv.ScrollIntoView(item);

                // Loaded priority runs after the pending layout pass, which gives ScrollIntoView
                // time to create the container; the result of this retry is ignored.
                itemsControl.Dispatcher.BeginInvoke(new Action(() => ScrollIntoViewCenter(itemsControl, item)), DispatcherPriority.Loaded);
            }
        }

        private static bool ScrollIntoViewCenter(this ItemsControl itemsControl, object item)
        {
            ScrollContentPresenter scrollPresenter = null;
            var toScroll = itemsControl.ItemContainerGenerator.ContainerFromItem(item) as UIElement;

            if (toScroll == null)
                return false;

            IScrollInfo scrollInfo;

            Visual visualTarget = toScroll;

            while (visualTarget != null && visualTarget != itemsControl)  //go up untill it finds a scroll content presenter
            {
                if ((scrollPresenter = visualTarget as ScrollContentPresenter) != null)  //a scroll target is found
                {
                    break;
                }

                visualTarget = VisualTreeHelper.GetParent(visualTarget) as Visual;
            }

            if (scrollPresenter == null)
                return false;

            // With CanContentScroll false the presenter scrolls in pixels itself. Otherwise the
            // IScrollInfo is the presenter's content or, for an ItemsPresenter, its first visual
            // child (the items panel), and the presenter is the fallback.
            if (scrollPresenter.CanContentScroll == false)
                scrollInfo = scrollPresenter;
            else
            {
                scrollInfo = scrollPresenter.Content as IScrollInfo;  //Content

                if (scrollInfo == null)
                    scrollInfo = GetChildVisual(scrollPresenter.Content as ItemsPresenter) as IScrollInfo;  //Items

                if (scrollInfo == null)
                    scrollInfo = scrollPresenter;
            }

            var elementRect = toScroll.RenderSize;
            var targetPosition = toScroll.TransformToAncestor((Visual)scrollInfo).Transform(new Point(elementRect.Width / 2, elementRect.Height / 2));
            // Adding the current offsets turns the centre measured inside the viewport into a
            // position within the whole extent.
            targetPosition.Y += scrollInfo.VerticalOffset;
            targetPosition.X += scrollInfo.HorizontalOffset;

            if (scrollInfo is StackPanel || scrollInfo is VirtualizingStackPanel)
            {
                // Stack panels that scroll logically measure offsets in items, not pixels, so the
                // pixel position is replaced by the item index plus 0.5, the middle of that item;
                // index 4 gives 4.5.
                var itemPosition = itemsControl.ItemContainerGenerator.IndexFromContainer(toScroll) + 0.5;

                if ((scrollInfo is StackPanel ? ((StackPanel)scrollInfo).Orientation : ((VirtualizingStackPanel)scrollInfo).Orientation) == Orientation.Horizontal)
                    targetPosition.X = itemPosition;
                else
                    targetPosition.Y = itemPosition;
            }

            if (scrollInfo.CanVerticallyScroll)
            {
                scrollInfo.SetVerticalOffset(GetIdealOffset(targetPosition.Y, scrollInfo.ViewportHeight, scrollInfo.ExtentHeight));
            }

            if (scrollInfo.CanHorizontallyScroll)
            {
                scrollInfo.SetHorizontalOffset(GetIdealOffset(targetPosition.X, scrollInfo.ViewportWidth, scrollInfo.ExtentWidth));
            }

            return true;
        }

        private static double GetIdealOffset(double position, double viewportSize, double extentSize)
        {
            // Puts the position at the viewport's middle, clamped between 0 and extent minus
            // viewport: with viewport 3 and extent 10, position 4.5 gives 3, position 0.5 gives 0,
            // and position 9.5 gives 8, capped to 7.
            return Math.Min(extentSize - viewportSize, Math.Max(0, position - viewportSize / 2));
        }

        private static DependencyObject GetChildVisual(Visual visual)
        {
            if (visual == null)
                return null;

            if (VisualTreeHelper.GetChildrenCount(visual) == 0)
                return null;

            return VisualTreeHelper.GetChild(visual, 0);
        }
    }
}
