/*
 * Lays out child elements either as a vertical stack or as horizontal rows that wrap, and lets the
 * user drag a child to a new place among its siblings. Measure writes the visible-child count, the
 * tallest child height and the row count into shared fields that the arrange helpers read, so
 * arrange depends on a preceding measure. In wrapping mode, arrange rebalances the row breaks and
 * widens items to fill each row. It also moves the row holding a selected item to the bottom. A
 * drag starts from a per-child drag event and shifts the dragged child and the siblings it passes
 * through their margins. On release, the child animates into its slot before the enclosing
 * ItemsControl moves the item and every margin is cleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Common;
using MaterialDalronexDesign;

namespace ZenreVex.Common
{
    public class ChromePanel : Panel
    {
        /// <summary>
        /// Snapshot of every child's slot, taken when a drag starts and reordered in place as
        /// siblings are displaced, so the list order follows the current visual order.
        /// </summary>
        private List<ChromeSlot> draggedItems;
        private FrameworkElement draggedElement;
        /// <summary>
        /// Mouse position in panel coordinates at drag start; the dragged child's margin is the
        /// current mouse position minus this point.
        /// </summary>
        private Point point;
        /// <summary>
        /// Grab point inside the dragged child, so the new mouse position minus this gives where
        /// the child's leading edge would land.
        /// </summary>
        private Point position;
        private bool dragBegin;
        /// <summary>
        /// Last accepted mouse position; the difference to the next position gives the direction
        /// and the span swept by that move.
        /// </summary>
        private Point lastPoint;
        /// <summary>
        /// Set from release until the drop animation completes, which blocks a new drag while
        /// margins and item order are still being settled.
        /// </summary>
        private bool isDropAnimating;

        public static readonly DependencyProperty OrientationProperty =
            DependencyProperty.Register("Orientation", typeof(Orientation), typeof(ChromePanel),
                new PropertyMetadata(Orientation.Horizontal));

        /// <summary>
        /// Written by MeasureOverride and read by the arrange helpers: the number of wrapped rows,
        /// the count of visible children, and the row height (the tallest child) in horizontal
        /// mode.
        /// </summary>
        private int maxrows;
        private int maxitems;
        private double maxlength;

        public Orientation Orientation
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => (Orientation) GetValue(OrientationProperty);
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => SetValue(OrientationProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnVisualChildrenChanged(DependencyObject visualAdded,
            DependencyObject visualRemoved)
        {
            base.OnVisualChildrenChanged(visualAdded, visualRemoved);

            if (visualAdded != null)
            {
                // Every added child is enabled as a drag source and reports drag starts to
                // OnDragInitiated.
                StartDragEvent.SetEnabled(visualAdded, true);
                StartDragEvent.AddDragInitiatedHandler(visualAdded, OnDragInitiated);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonUp(e);

            if (dragBegin)
            {
                EndDrag();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            base.OnPreviewMouseMove(e);
            // Runs on every move; Drag returns at once when no drag is running.
            Drag(e.GetPosition(this));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnDragInitiated(object dragStartProvider, RoutedEventArgs e)
        {
            // A new drag is refused while one is running or while the previous drop is still
            // animating.
            if (!dragBegin && !isDropAnimating)
            {
                BeginDrag(Mouse.GetPosition(this), dragStartProvider as FrameworkElement);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BeginDrag(Point startPoint, FrameworkElement el)
        {
            draggedElement = el;
            // Slots are captured before the child is moved, so each slot keeps its untouched
            // layout bounds as InitialBounds.
            draggedItems = CreateSlots(draggedElement);
            // Capture sends later moves and the release to the dragged child, so they still tunnel
            // through this panel's preview handlers when the pointer leaves the child.
            draggedElement.CaptureMouse();
            // Raises the dragged child above its siblings while it slides over them; it is reset
            // to 0 when the drop finishes.
            draggedElement.SetValue(Panel.ZIndexProperty, 250);
            point = startPoint;
            position = TranslatePoint(point, draggedElement);
            lastPoint = point;
            dragBegin = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EndDrag()
        {
            if (!dragBegin)
            {
                return;
            }

            // isDropAnimating is set before dragBegin clears, so OnDragInitiated stays blocked
            // without a gap.
            isDropAnimating = true;
            dragBegin = false;

            draggedElement.ReleaseMouseCapture();
            var draggedSlot = draggedItems.First(x => x.IsDragInitiatorSlot);
            // Animates the dragged child from where the mouse left it to the final bounds its slot
            // collected during the drag.
            AnimateMargin(draggedElement, draggedSlot.GetMarginFromInitialBounds()).Completed +=
                delegate
                {
                    draggedElement.SetValue(Panel.ZIndexProperty, 0);
                    // Once the animation ends, the parent ItemsControl reorders the item using the
                    // slot's starting and final indexes. Every child's margin is then cleared, so
                    // layout positions alone place the children.
                    ParentItemsControl.MoveItem(draggedSlot.InitialIndex, draggedSlot.CurrentIndex,
                        draggedSlot.Bounds);

                    foreach (FrameworkElement item in Children)
                    {
                        item.Margin = new Thickness();
                    }

                    isDropAnimating = false;
                };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Drag(Point newPos)
        {
            if (!dragBegin)
            {
                return;
            }

            // A release the panel did not see is caught here by checking the button state
            // directly.
            if (Mouse.LeftButton != MouseButtonState.Pressed)
            {
                EndDrag();
            }

            // x and y are the distance moved since the last accepted position; their sign decides
            // which siblings can be crossed.
            var x = newPos.X - lastPoint.X;
            var y = newPos.Y - lastPoint.Y;
            // These bounds include the margin applied on the previous move, so they describe where
            // the dragged child currently appears.
            var draggedBounds = GetBounds(draggedElement);
            var draggedNewMargin = new Thickness();

            if (Orientation == Orientation.Horizontal)
            {
                // The left margin grows and the right margin shrinks by the same amount, shifting
                // the child without changing its width. Example: start X 40 and current X 70 give
                // a margin of 30,0,-30,0.
                draggedNewMargin =
                    new Thickness(newPos.X - point.X, 0, point.X - newPos.X, 0);
                // newPos.X - position.X is the child's would-be left edge. The move is dropped,
                // leaving lastPoint and the margin unchanged, if that edge reaches 0 or the right
                // edge reaches ActualWidth.
                if (newPos.X - position.X <= 0)
                    return;
                if (newPos.X + draggedElement.ActualWidth - position.X >= ActualWidth)
                    return;

                var draggedRight = draggedBounds.TopRight.X;
                var draggedLeft = draggedBounds.X;

                // ToList copies the filtered slots because the Move methods reorder draggedItems
                // inside this loop, which would otherwise break the enumeration.
                foreach (var slot in draggedItems.Where(s => !s.IsDragInitiatorSlot).ToList())
                {
                    // Moving right, a sibling whose centre lies between the old right edge and
                    // that edge plus x was just passed, so it shifts one place left. Moving left
                    // mirrors this with the left edge. Example: right edge 100, x 10 and a sibling
                    // centre at 105 call MoveSlotLeft.
                    if (x > 0)
                    {
                        if (draggedRight < slot.BoundsCenter.X && slot.BoundsCenter.X <= draggedRight + x)
                        {
                            MoveSlotLeft(slot);
                        }
                    }
                    else if (draggedLeft + x <= slot.BoundsCenter.X && slot.BoundsCenter.X < draggedLeft)
                    {
                        MoveSlotRight(slot);
                    }
                }
            }
            else if (Orientation == Orientation.Vertical)
            {
                // Same scheme on the Y axis: the top and bottom margins carry the offset, the
                // child must stay inside ActualHeight, and siblings whose centres are swept past
                // move up or down.
                draggedNewMargin = new Thickness(0, newPos.Y - point.Y, 0,
                    point.Y - newPos.Y);

                if (newPos.Y - position.Y <= 0)
                    return;
                if (newPos.Y + draggedElement.ActualHeight - position.Y >= ActualHeight)
                    return;

                var draggedTop = draggedBounds.Y;
                var draggedBottom = draggedBounds.BottomRight.Y;

                foreach (var slot in draggedItems.Where(s => !s.IsDragInitiatorSlot).ToList())
                {
                    if (y > 0)
                    {
                        if (draggedBottom < slot.BoundsCenter.Y && slot.BoundsCenter.Y <= draggedBottom + y)
                        {
                            MoveSlotUp(slot);
                        }
                    }
                    else if (draggedTop + y <= slot.BoundsCenter.Y && slot.BoundsCenter.Y < draggedTop)
                    {
                        MoveSlotDown(slot);
                    }
                }
            }

            // lastPoint advances only on an accepted move, so the distance of a rejected move is
            // added to the next accepted one.
            draggedElement.Margin = draggedNewMargin;
            lastPoint = newPos;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<ChromeSlot> CreateSlots(FrameworkElement initiator)
        {
            // Every child gets a slot in Children order, collapsed ones included. InitialIndex and
            // CurrentIndex start equal, and only the initiator is flagged.
            var list = new List<ChromeSlot>();
            var initialIndex = 0;

            foreach (FrameworkElement item in Children)
            {
                list.Add(new ChromeSlot()
                {
                    InitialIndex = initialIndex,
                    CurrentIndex = initialIndex,
                    Bounds = GetBounds(item),
                    InitialBounds = GetBounds(item),
                    IsDragInitiatorSlot = Equals(item, initiator),
                    Item = item
                });

                initialIndex++;
            }

            return list;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MoveSlotRight(ChromeSlot slot)
        {
            // Swaps the slot with its right neighbour in both indexes and list order, then places
            // them end to end from the slot's old X. Example: A at 0 with width 50 and dragged B
            // at 50 with width 80 end with B.X at 0 and A.X at 80.
            slot.CurrentIndex += 1;
            var targetIndex = draggedItems.IndexOf(slot);
            var target = draggedItems[targetIndex + 1];
            target.CurrentIndex -= 1;
            // Removing the slot first shifts the neighbour down to targetIndex, so inserting at
            // targetIndex + 1 puts the slot just after it.
            draggedItems.Remove(slot);
            draggedItems.Insert(targetIndex + 1, slot);
            var x = slot.Bounds.X;
            target.Bounds = new Rect(x, target.Bounds.Y, target.Bounds.Width, target.Bounds.Height);
            slot.Bounds = new Rect(x + target.Bounds.Width, slot.Bounds.Y, slot.Bounds.Width,
                slot.Bounds.Height);
            AnimateMargin(slot.Item, slot.GetMarginFromInitialBounds());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MoveSlotLeft(ChromeSlot slot)
        {
            // Mirror of MoveSlotRight: the slot takes its left neighbour's X, and the neighbour is
            // pushed right by the slot's width.
            slot.CurrentIndex -= 1;
            var targetIndex = draggedItems.IndexOf(slot);
            var target = draggedItems[targetIndex - 1];
            target.CurrentIndex += 1;
            // After the removal, inserting at targetIndex - 1 puts the slot just before the
            // neighbour.
            draggedItems.Remove(slot);
            draggedItems.Insert(targetIndex - 1, slot);
            var x = target.Bounds.X;
            target.Bounds = new Rect(x + slot.Bounds.Width, target.Bounds.Y, target.Bounds.Width,
                target.Bounds.Height);
            slot.Bounds = new Rect(x, slot.Bounds.Y, slot.Bounds.Width, slot.Bounds.Height);
            AnimateMargin(slot.Item, slot.GetMarginFromInitialBounds());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MoveSlotUp(ChromeSlot slot)
        {
            // Vertical form of MoveSlotLeft: the slot takes the upper neighbour's Y, and the
            // neighbour moves down by the slot's height.
            slot.CurrentIndex -= 1;
            var targetIndex = draggedItems.IndexOf(slot);
            var target = draggedItems[targetIndex - 1];
            target.CurrentIndex += 1;
            draggedItems.Remove(slot);
            draggedItems.Insert(targetIndex - 1, slot);

            var y = target.Bounds.Y;
            target.Bounds = new Rect(target.Bounds.X, y + slot.Bounds.Height, target.Bounds.Width,
                target.Bounds.Height);
            slot.Bounds = new Rect(slot.Bounds.X, y, slot.Bounds.Width, slot.Bounds.Height);
            AnimateMargin(slot.Item, slot.GetMarginFromInitialBounds());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MoveSlotDown(ChromeSlot slot)
        {
            // Vertical form of MoveSlotRight: the lower neighbour takes the slot's Y, and the slot
            // sits directly below it.
            slot.CurrentIndex += 1;
            var targetIndex = draggedItems.IndexOf(slot);
            var target = draggedItems[targetIndex + 1];
            target.CurrentIndex -= 1;
            draggedItems.Remove(slot);
            draggedItems.Insert(targetIndex + 1, slot);

            var y = slot.Bounds.Y;
            target.Bounds = new Rect(target.Bounds.X, y, target.Bounds.Width,
                target.Bounds.Height);
            slot.Bounds =
                new Rect(slot.Bounds.X, y + target.Bounds.Height, slot.Bounds.Width, slot.Bounds.Height);
            AnimateMargin(slot.Item, slot.GetMarginFromInitialBounds());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private FrameworkElement GetChildFromSource(MouseButtonEventArgs e)
        {
            var source = e.OriginalSource as DependencyObject;

            while (source != null && !Children.Contains(source as UIElement))
            {
                source = VisualTreeHelper.GetParent(source);
            }

            return source as FrameworkElement;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private Rect GetBounds(FrameworkElement el)
        {
            // The layout slot is shifted by the current left and top margin and keeps its size;
            // because drag offsets live in the margin, this gives the on-screen position.
            var bounds = LayoutInformation.GetLayoutSlot(el);
            return new Rect(bounds.Left + el.Margin.Left, bounds.Top + el.Margin.Top, bounds.Width,
                bounds.Height);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private AnimationTimeline AnimateMargin(FrameworkElement item, Thickness newMargin)
        {
            // FillBehavior.Stop removes the animated value when it ends, so the completion
            // callback writes newMargin as the local value to keep the element where the animation
            // stopped.
            var du = new ThicknessAnimation
            {
                To = newMargin,
                Duration = TimeSpan.FromMilliseconds(250),
                FillBehavior = FillBehavior.Stop,
                EasingFunction = new ExponentialEase {EasingMode = EasingMode.EaseInOut}
            };

            item.Animate(MarginProperty, du,
                delegate
                {
                    item.Margin = newMargin;
                });
            // The timeline is returned so EndDrag can attach its completion work.
            return du;
        }

        protected virtual ItemsControl ParentItemsControl
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Walks up the visual tree from the panel and returns the nearest ItemsControl
                // ancestor, or null when there is none.
                DependencyObject s = this;

                while (s != null && !(s is ItemsControl))
                {
                    s = VisualTreeHelper.GetParent(s);
                }

                return s as ItemsControl;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override Size MeasureOverride(Size constraint)
        {
            var size = new Size();
            // maxrows starts at 1 so a single unwrapped row is counted; all three fields are reset
            // on every measure.
            maxrows = 1;
            maxitems = 0;
            maxlength = 0;

            if (Orientation == Orientation.Horizontal)
            {
                var maxitemsInRow = 0;
                double length = 0;
                double maxlengthInRow = 0;
                foreach (UIElement element in InternalChildren)
                {
                    if (element.Visibility == Visibility.Collapsed)
                        continue;
                    ++maxitems;
                    // Each child is measured against the full constraint, and InternalGetChildUs
                    // then removes its margin.
                    element.Measure(constraint);
                    var desiredSize = InternalGetChildUs(element);
                    if (maxlength < desiredSize.Height)
                        maxlength = desiredSize.Height;
                    // A child that would overflow the width opens a new row unless the current row
                    // is empty, so an over-wide child still gets a row of its own. Example: width
                    // 300 and widths 120, 120, 100 give rows of 240 and 100, with maxrows 2.
                    if (length + desiredSize.Width > constraint.Width && maxitemsInRow > 0)
                    {
                        if (maxlengthInRow < length)
                            maxlengthInRow = length;
                        length = desiredSize.Width;
                        maxitemsInRow = 1;
                        ++maxrows;
                        continue;
                    }

                    length += desiredSize.Width;
                    ++maxitemsInRow;
                }

                if (maxlengthInRow < length)
                    maxlengthInRow = length;
                // Every row uses the tallest child's height; the width is the widest row, capped
                // at the constraint width.
                size.Height = maxlength * maxrows;
                size.Width = double.IsInfinity(size.Width) || double.IsNaN(size.Width) ||
                             maxlengthInRow < constraint.Width
                    ? maxlengthInRow
                    : constraint.Width;
            }
            else if (Orientation == Orientation.Vertical)
            {
                // Vertical mode stacks the children: the width is the widest child and the height
                // is the sum of all heights.
                foreach (UIElement element in InternalChildren)
                {
                    if (element.Visibility == Visibility.Collapsed)
                        continue;
                    ++maxitems;
                    element.Measure(constraint);
                    var desiredSize = InternalGetChildUs(element);
                    if (size.Width < desiredSize.Width)
                        size.Width = desiredSize.Width;
                    size.Height += desiredSize.Height;
                }
            }

            return size;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override Size ArrangeOverride(Size arrangeSize)
        {
            if (Orientation == Orientation.Vertical)
            {
                InternalArrangeVertical(arrangeSize);
            }
            else
            {
                InternalArrangeHorizontal(arrangeSize);
            }

            return arrangeSize;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override Geometry GetLayoutClip(Size layoutSlotSize)
        {
            // Returning null turns off layout clipping, so children pushed out of their slots by
            // margin offsets or animations stay visible.
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private Size InternalGetChildUs(UIElement element)
        {
            // DesiredSize includes the margin; subtracting it, clamped at zero, keeps the margins
            // used as drag offsets from changing the measured size.
            var margin = (Thickness) element.GetValue(FrameworkElement.MarginProperty);

            return new Size(Math.Max(0.0, element.DesiredSize.Width - margin.Left - margin.Right),
                Math.Max(0.0, element.DesiredSize.Height - margin.Top - margin.Bottom));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private double[] InternalGetColumnUs()
        {
            // Sized by maxitems from the last measure and filled, in order, with the widths of the
            // visible children.
            var numArray = new double[maxitems];
            var index = 0;

            foreach (UIElement element in InternalChildren)
            {
                if (element.Visibility == Visibility.Collapsed)
                    continue;
                numArray[index] = InternalGetChildUs(element).Width;
                index++;
            }

            return numArray;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InternalArrangeHorizontal(Size arrangeSize)
        {
            // Row handling applies only when measure found more than one row; with a single row,
            // each child keeps its measured width.
            var arrangeRows = maxrows > 1;
            var selectedRow = 0;
            var rowBreaks = new int[0];
            var offset = new Vector();
            var length = InternalGetColumnUs();

            if (arrangeRows)
            {
                // InternalGetRowBreaks also widens the entries of length in place so each row
                // fills the width.
                rowBreaks = InternalGetRowBreaks(arrangeSize.Width, length);
                selectedRow = InternalGetSelectedRow(rowBreaks);
                if (Orientation == Orientation.Horizontal)
                {
                    // Rows start this many row heights down, so the selected row lands on the
                    // bottom row and the rows after it restart at the top. Example: with 3 rows
                    // and row 0 selected, row 0 is at 2h, row 1 at 0 and row 2 at h.
                    offset.Y = (maxrows - 1 - selectedRow) * maxlength;
                }
            }

            var index = 0;
            var row = 0;

            foreach (UIElement element in InternalChildren)
            {
                if (element.Visibility == Visibility.Collapsed)
                    continue;

                // An item ends a row when its index is the break recorded for the current row or
                // it is the last visible item; its width then stretches to the panel's right edge.
                var isRowEnd = arrangeRows &&
                               (row < rowBreaks.Length && rowBreaks[row] == index || index == maxitems - 1);

                var childSize = new Size(length[index], maxlength);
                if (isRowEnd)
                {
                    childSize.Width = arrangeSize.Width - offset.X;
                }

                element.Arrange(new Rect(offset.X, offset.Y, childSize.Width,
                    childSize.Height));

                offset.X += childSize.Width;
                if (isRowEnd)
                {
                    // After the selected row, Y wraps to 0 so the following rows fill the space
                    // above it.
                    if (row == selectedRow && Orientation == Orientation.Horizontal)
                    {
                        offset.Y = 0.0;
                    }
                    else
                    {
                        offset.Y += maxlength;
                    }

                    offset.X = 0.0;
                    row++;
                }

                index++;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InternalArrangeVertical(Size arrangeSize)
        {
            // Each visible child gets the full width and its own height, stacked from the top.
            double offsetV = 0.0;

            foreach (UIElement element in InternalChildren)
            {
                if (element.Visibility == Visibility.Collapsed)
                    continue;

                var desiredSize = InternalGetChildUs(element);
                element.Arrange(new Rect(0.0, offsetV, arrangeSize.Width,
                    desiredSize.Height));
                offsetV += desiredSize.Height;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int InternalGetSelectedRow(int[] rowBreaks)
        {
            var row = 0;
            var index = 0;

            // A break entry equal to index marks the last item of a row, so the row counter
            // advances after that item; the first selected visible item decides the result.
            if (rowBreaks.Length != 0)
            {
                foreach (UIElement element in InternalChildren)
                {
                    if (element.Visibility == Visibility.Collapsed)
                        continue;

                    if ((bool) element.GetValue(Selector.IsSelectedProperty))
                        return row;

                    if (row < rowBreaks.Length && rowBreaks[row] == index)
                        row++;

                    index++;
                }
            }

            // With no selected item, horizontal mode reports the last row, which gives arrange a
            // start offset of zero and keeps the rows in natural order.
            if (Orientation == Orientation.Horizontal)
            {
                row = maxrows - 1;
            }

            return row;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int[] InternalGetRowBreaks(double width, double[] length)
        {
            // First wraps greedily as measure does, recording for each row its length, its item
            // count, the index of its last item and its spare width per item.
            double bestGap = 0.0;
            var count = length.Length;
            var breakCount = maxrows - 1;
            double rowLength = 0.0;
            var itemsInRow = 0;
            var breaks = new int[breakCount];
            var bestBreaks = new int[breakCount];
            var rowItems = new int[maxrows];
            var rowLengths = new double[maxrows];
            var gaps = new double[maxrows];
            var bestGaps = new double[maxrows];
            var row = 0;

            for (var index = 0; index < count; index++)
            {
                if (rowLength + length[index] > width && itemsInRow > 0)
                {
                    rowLengths[row] = rowLength;
                    rowItems[row] = itemsInRow;
                    var gap = Math.Max(0.0, (width - rowLength) / itemsInRow);
                    gaps[row] = gap;
                    breaks[row] = index - 1;
                    if (bestGap < gap)
                        bestGap = gap;
                    row++;
                    rowLength = length[index];
                    itemsInRow = 1;
                }
                else
                {
                    rowLength += length[index];
                    // Zero-width items are not counted, so they do not dilute a row's gap.
                    if (length[index] != 0.0)
                        itemsInRow++;
                }
            }

            // When nothing wraps at this width, there are no breaks and no padding.
            if (row == 0)
                return new int[0];

            rowLengths[row] = rowLength;
            rowItems[row] = itemsInRow;
            var lastGap = (width - rowLength) / itemsInRow;
            gaps[row] = lastGap;
            if (bestGap < lastGap)
                bestGap = lastGap;
            breaks.CopyTo(bestBreaks, 0);
            gaps.CopyTo(bestGaps, 0);

            // Balancing loop: the row with the largest gap pulls in the last item of the row above
            // it, and the layout whose largest gap is smallest is kept. The loop stops when the
            // widest row is row 0 or the pulled item no longer fits.
            while (true)
            {
                var widestRow = 0;
                double widestGap = 0.0;
                for (var r = 0; r < maxrows; r++)
                {
                    if (widestGap < gaps[r])
                    {
                        widestGap = gaps[r];
                        widestRow = r;
                    }
                }

                if (widestRow == 0)
                    break;

                // Example: width 300 and lengths 120, 120, 100 give greedy rows [120,120] with gap
                // 30 and [100] with gap 200. Pulling the second 120 down gives gaps 180 and 40, so
                // the best breaks become [0].
                var previousRow = widestRow - 1;
                var movedLength = length[breaks[previousRow]];
                rowLengths[widestRow] += movedLength;
                if (!(rowLengths[widestRow] <= width))
                    break;

                breaks[previousRow]--;
                rowItems[widestRow]++;
                rowLengths[previousRow] -= movedLength;
                rowItems[previousRow]--;
                gaps[previousRow] = (width - rowLengths[previousRow]) / rowItems[previousRow];
                gaps[widestRow] = (width - rowLengths[widestRow]) / rowItems[widestRow];

                double maxGap = 0.0;
                for (var r = 0; r < maxrows; r++)
                {
                    if (maxGap < gaps[r])
                        maxGap = gaps[r];
                }

                if (maxGap < bestGap)
                {
                    bestGap = maxGap;
                    breaks.CopyTo(bestBreaks, 0);
                    gaps.CopyTo(bestGaps, 0);
                }
            }

            var currentRow = 0;
            // Each item is widened by its row's best gap, so a row's items together fill the
            // width; in the example the widths become 300, 160 and 140.
            for (var index = 0; index < count; index++)
            {
                length[index] += bestGaps[currentRow];
                if (currentRow < breakCount && bestBreaks[currentRow] == index)
                    currentRow++;
            }

            return bestBreaks;
        }
    }
}
