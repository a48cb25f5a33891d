/*
 * Opens a player statistics popup window and fills it with one tab per stat page. OpenMainPopup
 * wraps a MainPopupLogical in a PopupWindowLogical, creates the window from it, attaches notes,
 * position and player settings, then hands the window to InitializePopup. InitializePopup adds the
 * tab control, a tab item per stat page and each page's root view. It builds the chosen tab's
 * content at once and queues the other tabs' content at Background priority. When the selected tab
 * changes, any children still not built are built at Normal priority, so they come ahead of the
 * queued background work.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using MaterialDalronexDesign;
using DispatcherPriority = System.Windows.Threading.DispatcherPriority;

namespace ZenreVex.DataView
{
    public class ManualPopupHelper
    {
        #region Public Methods

        public static Window OpenMainPopup(StatisticsViewData data, StatisticsViewContext context, PopupProfile popupProfile, int firstSelectedTabIndex = 0)
        {
            // With no stat pages there are no tabs, and InitializePopup would index an empty
            // Children list; callers get null and must handle it.
            if (popupProfile.Popup.StatPages.Count == 0)
            {
                LogSessions.Main.LogWarning("Trying to open popup with StatPages.Count == 0");
                return null;
            }

            var mainPopupLogical = new MainPopupLogical(data, context, popupProfile);

            var popupLogical = new PopupWindowLogical(mainPopupLogical) { PinOnMoved = false};

            // GetRootView of the window logical creates the window; the result of registering
            // CollectAndLog for the close is what is used as the popup window from here on.
            var popupWindow = ((Window) popupLogical.GetRootView()).ToForceGCOnClosed(GCHelper.CollectAndLog);

            popupWindow.Title = data.Nickname;

            // The window is not built through AddRootViewToParent or BuildVisualTree, so RootView
            // and the LogicalView attached property are set by hand; GetLogicalView on the window
            // then returns popupLogical.
            popupLogical.RootView = popupWindow;
            ManualTreeHelper.SetLogicalView(popupWindow, popupLogical);

            SaveNotesInWindowHelper.SetEnabled(popupWindow, true);
            SaveNotesInWindowHelper.SetPlayer(popupWindow, data.Psd.Player);

            WindowPositionHelper.SetToOpenNearMouseToFitMonitor(popupWindow, -50, -75);
            PopupHelper.SetIsMainPopup(popupWindow, true);
            PopupHelper.SetPlayer(popupWindow, data.Player);

            // The window is the parent view and popupLogical the parent logical, so the tab
            // control is attached through the window logical's AddChild.
            InitializePopup(popupWindow, popupLogical, mainPopupLogical, firstSelectedTabIndex);

            // Topmost and Show come after InitializePopup, so the first tab already has its
            // content when the window appears.
            popupWindow.Topmost = true;
            popupWindow.Show();

            return popupWindow;
        }

        /// <summary>
        /// Returns the tab control built for popupViewLogical. The root view must be a TabControl
        /// because it is cast directly, and firstSelectedTabIndex must be a valid index into
        /// popupViewLogical.Children.
        /// </summary>
        public static FrameworkElement InitializePopup
        (
            FrameworkElement parentView, 
            FrameworkElementLogical parentViewLogical,
            FrameworkElementLogical popupViewLogical,
            int firstSelectedTabIndex = 0)
        {
            FrameworkElement rootView = ManualTreeHelper.AddRootViewToParent(popupViewLogical, parentView, parentViewLogical);

            var popupTabControl = (TabControl)rootView;

            // Every selection change builds the children of the newly selected tab that are not
            // built yet; InitializeTabItem returns early when it gets null.
            popupTabControl.SelectionChanged += delegate(object s, SelectionChangedEventArgs e)
            {
                InitializeTabItem(popupTabControl.SelectedItem.Cast<TabItem>());
            };

            // Each stat page gets a tab item added to the tab control, and the page root goes into
            // that tab item through the stat page's AddChild. Only root views are created here;
            // nested children are built below.
            foreach (FrameworkElementLogical statPage in popupViewLogical.Children)
            {
                FrameworkElement tabItemView = ManualTreeHelper.AddRootViewToParent(statPage, rootView, popupViewLogical);

                if (statPage.FirstChild != null)
                {
                    ManualTreeHelper.AddRootViewToParent(statPage.FirstChild, tabItemView, statPage);
                }
            }

            // first selected btn populate content right now (for reduce splash time)
            FrameworkElementLogical statPageViewLogical = popupViewLogical.Children[firstSelectedTabIndex];

            // if tabitem not getted content from _statPageViewModel then TreeHelper.BuildVisualTree don't create children UIElements
            ManualTreeHelper.BuildVisualTree
            (
                rootView.Cast<ItemsControl>().Items[firstSelectedTabIndex] as FrameworkElement,
                statPageViewLogical.FirstChild,
                null
            );

            // Other statPages content populates in lazy
            for (int i = 0; i < popupViewLogical.Children.Count; i++)
            {
                // The selected tab was already built synchronously above; for example, with three
                // pages and index 0, pages 1 and 2 are queued.
                if (i != firstSelectedTabIndex)
                {
                    StatPageViewLogical viewModel = popupViewLogical.Children[i].FirstChild.Cast<StatPageViewLogical>();

                    // Pages without a StatPageViewLogical, or with no matching tab item, get no
                    // lazy build here.
                    if (viewModel != null && popupTabControl.Items.Count > i)
                    {
                        // The tab item's Content is the parent view for the page's children.
                        var tabitemView = popupTabControl.Items[i].Cast<TabItem>().Content.Cast<FrameworkElement>();

                        // if tabitem not getted content from viewModel then TreeHelper.BuildVisualTree don't create children UIElements
                        foreach (FrameworkElementLogical element in viewModel.Children)
                        {
                            // Each child is queued as its own Background callback so the UI stays
                            // responsive. If the user opens the tab first, InitializeTabItem
                            // builds the children at Normal priority. The queued BuildVisualTree
                            // calls then find them initialized and return null without building
                            // twice.
                            DispatcherHelper.Invoke(delegate
                            {
                                ManualTreeHelper.BuildVisualTree
                                (
                                    tabitemView,
                                    element,
                                    null
                                );
                            }, DispatcherPriority.Background);
                        }
                    }
                }
            }

            return rootView;
        }
        #endregion
        #region Delegates Implementation

        /// <summary>
        /// Finds the tab's logical through the LogicalView attached property, whose FirstChild is
        /// the page logical, and builds that page's children that are still not initialized.
        /// </summary>
        private static void InitializeTabItem(TabItem item)
        {
            if (item == null)
            {
                return;
            }

            StatPageViewLogical statPage = ManualTreeHelper.GetLogicalView(item).FirstChild.Cast<StatPageViewLogical>();

            if (statPage != null)
            {
                FrameworkElement statPageRootView = (FrameworkElement) item.Content;

                // Normal priority runs before pending Background items, so the visible tab is
                // filled before the lazy work for the other tabs.
                DispatcherHelper.Invoke(() => ManualTreeHelper.BuildNotInitializedChildren(statPageRootView, statPage, null), DispatcherPriority.Normal);
            }
        }

        #endregion
    }
}
