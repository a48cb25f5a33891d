/*
 * Makes a TreeView's selected item available as a bindable attached property in both directions.
 * Setting Enable subscribes to the tree's SelectedItemChanged event, which copies the tree's
 * current selection into SelectedItem. Writing SelectedItem from outside looks up that item's
 * container and marks it selected. Both callbacks cast the target to TreeView, so the properties
 * are meant only for TreeView elements.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common
{
    public class TreeViewSelectedItemHelper
    {
        public static readonly DependencyProperty EnableProperty =
            DependencyProperty.RegisterAttached
            (
                "Enable",
                typeof(bool),
                typeof(TreeViewSelectedItemHelper),
                new PropertyMetadata(false,
                OnEnableChanged
                )
            );

        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.RegisterAttached
            (
                "SelectedItem",
                typeof(object),
                typeof(TreeViewSelectedItemHelper),
                new PropertyMetadata(null, 
                OnSelectedItemChanged
                )
            );

        public static bool GetEnable(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnableProperty);
        }

        public static void SetEnable(DependencyObject obj, bool value)
        {
            obj.SetValue(EnableProperty, value);
        }

        public static object GetSelectedItem(DependencyObject obj)
        {
            return obj.GetValue(SelectedItemProperty);
        }

        public static void SetSelectedItem(DependencyObject obj, object value)
        {
            obj.SetValue(SelectedItemProperty, value);
        }

        /// <summary>
        /// Each call adds a new SelectedItemChanged handler; the closure holds both d and the cast
        /// tree.
        /// </summary>
        private static void OnEnableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var treeView = (TreeView)d;

            treeView.SelectedItemChanged += (s, e1) =>
                                            {
                                                // This is a reference comparison. It skips the write
                                                // when the property already holds the selected
                                                // object, so a selection made from the property does
                                                // not write it back again.
                                                if (GetSelectedItem(d) != treeView.SelectedItem)
                                                {
                                                    // This write runs OnSelectedItemChanged, which sets
                                                    // IsSelected on a container that is already
                                                    // selected, so the update stops there.
                                                    SetSelectedItem(treeView, treeView.SelectedItem);
                                                }
                                            };
        }

        private static void OnSelectedItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var treeView = (TreeView)d;

            // ContainerFromItem searches only the tree's top-level items and returns null for
            // nested items or ones whose container is not generated.
            TreeViewItem treeViewItem = (TreeViewItem)treeView.ItemContainerGenerator.ContainerFromItem(GetSelectedItem(d));
            if (treeViewItem != null)
            {
                treeViewItem.IsSelected = true;
            }
        }
    }
}
