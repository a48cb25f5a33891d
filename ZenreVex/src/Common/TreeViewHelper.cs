/*
 * Keeps a TreeView's selection in step with a bindable SelectedItem attached property. A change of
 * that property on a TreeView gets or creates a TreeHelper for that tree from a shared static map,
 * and the helper selects the matching item container. A second attached flag on each TreeViewItem
 * decides whether that container is also scrolled into view when the helper selects it. The helper
 * remembers the last requested item, which its one-shot LayoutUpdated handler reads to select and
 * scroll again.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common
{
    public partial class TreeViewHelper
    {
        /// <summary>
        /// Holds one TreeHelper per TreeView, keyed by the tree; it is created on the first
        /// SelectedItem change and reused on later changes.
        /// </summary>
        private static Dictionary<DependencyObject, TreeHelper> selectedItemStorage =
            new Dictionary<DependencyObject, TreeHelper>();

        /// <summary>
        /// Defaults to null; the callback runs only when the value actually changes.
        /// </summary>
        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.RegisterAttached("SelectedItem", typeof(object), typeof(TreeViewHelper), new UIPropertyMetadata(null, OnSelectedItemChanged));

        public static object GetSelectedItem(DependencyObject obj)
        {
            return obj.GetValue(SelectedItemProperty);
        }

        public static void SetSelectedItem(DependencyObject obj, object value)
        {
            obj.SetValue(SelectedItemProperty, value);
        }

        /// <summary>
        /// Values set on anything other than a TreeView are stored but do nothing.
        /// </summary>
        private static void OnSelectedItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is TreeView)
            {
                if (!selectedItemStorage.ContainsKey(d))
                    selectedItemStorage.Add(d, new TreeHelper(d as TreeView));
                selectedItemStorage[d].SetSelectedItem(e.NewValue);
            }
        }

        public static readonly DependencyProperty IsBroughtIntoViewWhenSelectedProperty =
            DependencyProperty.RegisterAttached("IsBroughtIntoViewWhenSelected", typeof(bool), typeof(TreeViewHelper),
                new UIPropertyMetadata(false, OnIsBroughtIntoViewWhenSelectedChanged));

        public static bool GetIsBroughtIntoViewWhenSelected(TreeViewItem treeViewItem)
        {
            return (bool)treeViewItem.GetValue(IsBroughtIntoViewWhenSelectedProperty);
        }

        public static void SetIsBroughtIntoViewWhenSelected(TreeViewItem treeViewItem, bool value)
        {
            treeViewItem.SetValue(IsBroughtIntoViewWhenSelectedProperty, value);
        }

        /// <summary>
        /// Change callbacks fire only when the value really changes, so a true-to-true set never
        /// adds the Loaded handler twice.
        /// </summary>
        private static void OnIsBroughtIntoViewWhenSelectedChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
        {
            if (!(depObj is TreeViewItem item))
                return;

            // Guards against a value that is not a bool before it is unboxed.
            if (!(e.NewValue is bool))
                return;

            if ((bool)e.NewValue)
                item.Loaded += OnTreeViewItemLoaded;
            else
                item.Loaded -= OnTreeViewItemLoaded;
        }

        static void OnTreeViewItemLoaded(object sender, RoutedEventArgs e)
        {
            object value = sender;
            object source = e.OriginalSource;
        }
        private static void OnTreeViewItemSizeChanged(object sender, SizeChangedEventArgs e)
        {
            (sender as TreeViewItem).SizeChanged -= OnTreeViewItemSizeChanged;
            (sender as TreeViewItem).BringIntoView();
        }


        private partial class TreeHelper
        {
            /// <summary>
            /// The TreeView whose item containers this helper looks up.
            /// </summary>
            private TreeView treeView;
            /// <summary>
            /// The last item requested, kept even when no container is found; view_LayoutUpdated
            /// reads it.
            /// </summary>
            private object selectedItem;

            internal void SetSelectedItem(object newValue)
            {
                this.selectedItem = newValue;
                // The tree's own generator only maps its top-level items, and it returns null for
                // an item with no generated container yet; in both cases nothing is selected.
                TreeViewItem treeViewItem = (TreeViewItem)treeView.ItemContainerGenerator.ContainerFromItem(newValue);
                if (treeViewItem != null)
                {
                    treeViewItem.IsSelected = true;
                    // Scrolling happens only for containers that have
                    // IsBroughtIntoViewWhenSelected set to true.
                    if (GetIsBroughtIntoViewWhenSelected(treeViewItem))
                    {
                        treeViewItem.BringIntoView();
                        return;
                    }
                }
            }

            void view_LayoutUpdated(object sender, System.EventArgs e)
            {
                // The handler removes itself first, so it runs at most once for each time it is
                // subscribed.
                treeView.LayoutUpdated -= view_LayoutUpdated;
                // A null request means there is nothing to select.
                if (this.selectedItem == null)
                    return;
                TreeViewItem treeViewItem = (TreeViewItem)treeView.ItemContainerGenerator.ContainerFromItem(this.selectedItem);
                treeViewItem.IsSelected = true;
                if (GetIsBroughtIntoViewWhenSelected(treeViewItem))
                {
                    treeViewItem.BringIntoView();
                }
            }
        }
    }
}
