/*
 * Maps a tree of FrameworkElementLogical nodes onto WPF elements and keeps the two in step. The
 * LogicalView attached property links each created element back to its logical node.
 * BuildVisualTree creates a node's view only once, guarded by IsInitialized, attaches it to its
 * parent and recurses into the children. AddRootViewToParent creates and attaches just a root
 * view, and BuildNotInitializedChildren fills in children not built yet. UpdateVisualTree walks
 * initialized nodes, refreshes those flagged RequiresUpdate, swaps replaced root views, removes
 * child views whose logical is gone, builds new children and recurses.
 */
using System;
using System.Linq;
using System.Security.RightsManagement;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;
using Gurock.SmartInspect;

namespace ZenreVex.DataView
{
    public static class ManualTreeHelper
    {
        #region Static Fields

        /// <summary>
        /// The default is null, so GetLogicalView returns null for any element never linked to a
        /// logical; UpdateVisualTree relies on this to leave such child views alone.
        /// </summary>
        public static readonly DependencyProperty LogicalViewProperty = DependencyProperty.RegisterAttached
        (
            "LogicalView",
            typeof (FrameworkElementLogical),
            typeof (object),
            new PropertyMetadata(null)
        );

        #endregion
        #region Static Methods

        public static FrameworkElementLogical GetLogicalView(DependencyObject obj)
        {
            return (FrameworkElementLogical)obj.GetValue(LogicalViewProperty);
        }

        public static void SetLogicalView(DependencyObject obj, FrameworkElementLogical value)
        {
            obj.SetValue(LogicalViewProperty, value);
        }

        /// <summary>
        /// Returns the new root view, or null when the logical is already initialized, so repeated
        /// calls do nothing. The cancellation condition is only checked inside deferred callbacks.
        /// </summary>
        public static FrameworkElement BuildVisualTree(FrameworkElement parentView, FrameworkElementLogical logicalElement, Func<bool> cancellactionCondition = null)
        {
            if (!logicalElement.IsInitialized)
            {
                // The view returned by SetProperties, not the raw GetRootView result, becomes the
                // root view.
                FrameworkElement rootView = logicalElement.SetProperties(logicalElement.GetRootView());

                logicalElement.RootView = rootView;

                SetLogicalView(rootView, logicalElement);

                // With a logical parent, the view is attached through the parent's AddChild. With
                // none, it is added directly only when parentView is a Grid. Otherwise the caller
                // must attach it.
                if (logicalElement.Parent != null && parentView != null)
                {
                    logicalElement.Parent.AddChild(parentView, rootView);
                }

                if (logicalElement.Parent == null && parentView is Grid)
                {
                    (parentView as Grid).Children.Add(rootView);
                }

                // Populating happens after the view is attached and before any children are built.
                logicalElement.PopulateRootView(rootView);

                // For a popup, the first child is built now and the rest are queued at Background
                // priority; for example, with four children, child 0 is built now and children 1
                // to 3 are queued. Each queued callback checks the cancellation condition first.
                if (logicalElement is PopupViewLogical)
                {
                    var length = logicalElement.Children.Count;

                    for (var i = 0; i < length; i++)
                    {
                        var child = logicalElement.Children[i];

                        if (i == 0)
                        {
                            BuildVisualTree(rootView, child, cancellactionCondition);
                        }
                        else
                        {
                            // set background priority, for other items build after hand will draw
                            // so there will be no load effect between hands while we load building other standard visibility items
                            DispatcherHelper.Invoke(delegate
                            {
                                if (cancellactionCondition != null)
                                    if (cancellactionCondition())
                                        return;

                                BuildVisualTree(rootView, child, cancellactionCondition);
                            }, System.Windows.Threading.DispatcherPriority.Background);
                        }
                    }
                }
                else
                {
                    // An InvalidOperationException while enumerating the children is logged; the
                    // children not yet reached stay unbuilt, and the node is still marked
                    // initialized.
                    try
                    {
                        foreach (FrameworkElementLogical child in logicalElement.Children)
                        {
                            BuildVisualTree(rootView, child, cancellactionCondition);
                        }
                    }
                    catch (InvalidOperationException ex)
                    {
                        LogSessions.Main.LogException("In BuildVisualTree on logicalElement.Children enumeration", ex);
                    }
                }

                // Set after the children are built or queued, so queued popup children may still
                // be pending when this returns.
                logicalElement.IsInitialized = true;

                return rootView;
            }

            return null;
        }

        /// <summary>
        /// Only creates the root view, links it and attaches it through parentViewLogical.
        /// SetProperties, PopulateRootView and the children are not applied, and IsInitialized is
        /// left unchanged.
        /// </summary>
        public static FrameworkElement AddRootViewToParent(FrameworkElementLogical logicalElement, FrameworkElement parentView, FrameworkElementLogical parentViewLogical)
        {
            var rootView = logicalElement.GetRootView();

            SetLogicalView(rootView, logicalElement);

            logicalElement.RootView = rootView;

            parentViewLogical.AddChild(parentView, rootView);

            return rootView;
        }

        public static void BuildNotInitializedChildren(FrameworkElement parentView, FrameworkElementLogical parentViewLogical, Func<bool> cancellactionCondition = null)
        {
            // Nodes already initialized, for example by an earlier BuildVisualTree call, are
            // skipped, so calling this again only builds what is missing.
            foreach (FrameworkElementLogical child in parentViewLogical.Children.Where(x => !x.IsInitialized))
            {
                BuildVisualTree(parentView, child, cancellactionCondition);

                child.IsInitialized = true;
            }
        }

        /// <summary>
        /// Returns true if this node or any descendant was refreshed; uninitialized nodes are
        /// skipped together with their whole subtree. After a refresh, child views whose linked
        /// logical is no longer in Children are removed, and children not built yet are built.
        /// </summary>
        public static bool UpdateVisualTree(FrameworkElementLogical logicalElement, Func<bool> cancellactionCondition = null)
        {
            var hasChanges = false;

            try
            {
                if (logicalElement.IsInitialized)
                {
                    if (logicalElement.RequiresUpdate)
                    {
                        hasChanges = true;
                        // The flag is cleared before the refresh starts.
                        logicalElement.RequiresUpdate = false;

                        FrameworkElement newRootView = logicalElement.UpdateRootView(logicalElement.RootView);

                        // On replacement the old view is detached from the parent's root view and
                        // the new one attached. This is only supported for logicals without
                        // children; otherwise NotImplementedException is thrown after the swap.
                        if (!ReferenceEquals(newRootView, logicalElement.RootView))
                        {
                            logicalElement.Parent.RemoveChild(logicalElement.Parent.RootView, logicalElement.RootView);
                            logicalElement.Parent.AddChild(logicalElement.Parent.RootView, newRootView);

                            logicalElement.RootView = newRootView;

                            SetLogicalView(newRootView, logicalElement);

                            if (logicalElement.Children.Count > 0)
                            {
                                throw new NotImplementedException("Не реализовано построение дочерних обьектов, если rootView был заменен при апдейте логического элеемнта");
                            }
                        }

                        // remove children
                        logicalElement
                            .GetChildrenViews(logicalElement.RootView)
                            .ToList()
                            .Where(x => ManualTreeHelper.GetLogicalView(x) != null && !logicalElement.Children.Contains(ManualTreeHelper.GetLogicalView(x)))
                            .ForEach(x => logicalElement.RemoveChild(logicalElement.RootView, x));

                        // add children if not built early
                        BuildNotInitializedChildren(logicalElement.RootView, logicalElement, cancellactionCondition);
                    }

                    // Children are always visited even if this node needed no refresh. Putting the
                    // call before "|| hasChanges" stops short-circuiting, which would skip the
                    // remaining children once hasChanges is true. Cancellation is not passed down.
                    foreach (FrameworkElementLogical child in logicalElement.Children)
                    {
                        hasChanges = UpdateVisualTree(child, null) || hasChanges;
                    }
                }

                return hasChanges;
            }
            catch (NullReferenceException notInitializedLogException)
            {
                // A NullReferenceException anywhere in the walk is logged as a unique warning, and
                // the changes found so far are returned.
                LogSessions.Hud.LogExceptionUnique("in ManualTreeHelper.UpdateVisualTree", notInitializedLogException, null, Level.Warning);

                return hasChanges;
            }
        }

        #endregion
    }
}
