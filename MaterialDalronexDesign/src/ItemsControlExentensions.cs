using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace MaterialDalronexDesign
{
    public static class ItemsControlExentensions
    {
        /// <summary>
        /// True on an ItemsControl while MoveItem removes and reinserts an item.
        /// </summary>
        private static readonly DependencyProperty IsMovingItemProperty =
            DependencyProperty.RegisterAttached("IsMovingItem", typeof(bool), typeof(ItemsControlExentensions), new PropertyMetadata(false));

        public static bool GetIsMovingItem(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsMovingItemProperty);
        }

        /// <summary>
        /// Moves the item at fromIndex to toIndex in ItemsSource, or in Items when there is no
        /// ItemsSource; a source that is not an IList is left as it is. A moved selected item is
        /// selected again. finalSlotBounds is the moved item's new layout slot: an
        /// IMaterialItemsControl slides its selection marker there, or, when another item moved,
        /// to the selected item's slot after layout.
        /// </summary>
        public static void MoveItem(this ItemsControl itemsControl, int fromIndex, int toIndex, Rect finalSlotBounds)
        {
            var list = itemsControl.ItemsSource == null ? itemsControl.Items : itemsControl.ItemsSource as IList;
            if (list == null || fromIndex == toIndex)
                return;

            var item = list[fromIndex];
            var selector = itemsControl as Selector;
            var wasSelected = selector != null && Equals(selector.SelectedItem, item);
            itemsControl.SetValue(IsMovingItemProperty, true);
            list.RemoveAt(fromIndex);
            list.Insert(toIndex, item);
            if (wasSelected)
                selector.SelectedItem = item;
            itemsControl.SetValue(IsMovingItemProperty, false);

            var materialItemsControl = itemsControl as IMaterialItemsControl;
            if (materialItemsControl == null)
                return;
            if (wasSelected)
                materialItemsControl.AnimateSelectionMarker(finalSlotBounds);
            else
                itemsControl.Dispatcher.BeginInvoke(new Action(() => materialItemsControl.AnimateSelectionMarker()), DispatcherPriority.Loaded);
        }
    }
}
