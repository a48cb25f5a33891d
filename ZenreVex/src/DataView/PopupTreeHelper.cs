/*
 * Attached properties and mouse handlers that open hover popup windows and close them as a linked
 * tree. Hovering a root element builds a window from its CreatePopupFunc and tags both with a
 * shared Guid. That Guid is taken from the enclosing popup window when there is one, so nested
 * popups join the same tree. ChildPopupWindow links the root, and the window containing it, to the
 * new popup, forming a chain from each window to the popup opened inside it. The mouse-leave
 * handlers look at the element under the pointer and then close nothing, only popups further down
 * the chain, or every unpinned window carrying the tree's Guid.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.Controls.AttachedEvents;


namespace ZenreVex.DataView
{
    public class PopupTreeHelper
    {
        /// <summary>
        /// Tree identifier shared by root elements and their popup windows; Guid.Empty means
        /// untagged, and ClosePopupsTree ignores it. The metadata has no Inherits flag, so only
        /// objects it is set on directly carry it.
        /// </summary>
        public static readonly DependencyProperty GuidProperty =
            DependencyProperty.RegisterAttached("Guid", typeof(Guid), typeof(PopupTreeHelper),
                                                new FrameworkPropertyMetadata(Guid.Empty));

        /// <summary>
        /// Set on each popup window to the root element that opened it.
        /// </summary>
        public static readonly DependencyProperty ParentElementProperty =
            DependencyProperty.RegisterAttached("ParentElement", typeof(DependencyObject), typeof(PopupTreeHelper),
                                                new PropertyMetadata(null));

        /// <summary>
        /// Set on a root element and on the window containing it to the popup opened from there;
        /// following it from window to window gives the chain that CloseAllChildPopups walks.
        /// </summary>
        public static readonly DependencyProperty ChildPopupWindowProperty =
            DependencyProperty.RegisterAttached("ChildPopupWindow", typeof(Window), typeof(PopupTreeHelper),
                                                new PropertyMetadata(null));

        /// <summary>
        /// Factory invoked by OnMouseHovered; it must be set on the root element, and returning
        /// null means no popup is shown.
        /// </summary>
        public static readonly DependencyProperty CreatePopupFuncProperty =
            DependencyProperty.RegisterAttached("CreatePopupFunc", typeof(Func<Window>), typeof(PopupTreeHelper),
                                                new PropertyMetadata(null));

        public static readonly DependencyProperty ParentDrawnElementProperty =
            DependencyProperty.RegisterAttached("ParentDrawnElement", typeof(object), typeof(PopupTreeHelper),
                                                new PropertyMetadata(null));

        /// <summary>
        /// Screen position of the pointer, stored on a popup window when it is shown.
        /// </summary>
        public static readonly DependencyProperty MouseLocationWhenOpenedProperty =
            DependencyProperty.RegisterAttached("MouseLocationWhenOpened", typeof(Point), typeof(PopupTreeHelper),
                                                new PropertyMetadata(default(Point)));


        /// <summary>
        /// Both GetDelayMs overloads return their base delay unchanged, so every delayed close here
        /// waits 300 ms.
        /// </summary>
        public const int BaseClosingPopupsDelaysMs = 300;


        public static Point GetMouseLocationWhenOpened(DependencyObject obj)
        {
            return (Point)obj.GetValue(MouseLocationWhenOpenedProperty);
        }

        public static void SetMouseLocationWhenOpened(DependencyObject obj, Point value)
        {
            obj.SetValue(MouseLocationWhenOpenedProperty, value);
        }

        public static object GetParentDrawnElement(DependencyObject obj)
        {
            return obj.GetValue(ParentDrawnElementProperty);
        }

        public static void SetParentDrawnElement(DependencyObject obj, object value)
        {
            obj.SetValue(ParentDrawnElementProperty, value);
        }

        public static Func<Window> GetCreatePopupFunc(DependencyObject obj)
        {
            return (Func<Window>)obj.GetValue(CreatePopupFuncProperty);
        }

        public static void SetCreatePopupFunc(DependencyObject obj, Func<Window> value)
        {
            obj.SetValue(CreatePopupFuncProperty, value);
        }

        public static Guid GetGuid(DependencyObject obj)
        {
            return (Guid)obj.GetValue(GuidProperty);
        }

        public static void SetGuid(DependencyObject obj, Guid value)
        {
            obj.SetValue(GuidProperty, value);
        }

        public static DependencyObject GetParentElement(DependencyObject obj)
        {
            return (DependencyObject)obj.GetValue(ParentElementProperty);
        }

        public static void SetParentElement(DependencyObject obj, DependencyObject value)
        {
            obj.SetValue(ParentElementProperty, value);
        }

        public static Window GetChildPopupWindow(DependencyObject obj)
        {
            return (Window)obj.GetValue(ChildPopupWindowProperty);
        }

        public static void SetChildPopupWindow(DependencyObject obj, Window value)
        {
            obj.SetValue(ChildPopupWindowProperty, value);
        }


        /// <summary>
        /// Hover handler for a root element: creates, tags, links and shows one popup, and
        /// registers the delayed mouse-leave handler on it.
        /// </summary>
        public static void OnMouseHovered(object sender, RoutedEventArgs e)
        {
            try
            {
                var rootElement = (UIElement)sender;

                // A still-visible popup blocks a second one; a hidden or closed window is replaced
                // by a new one.
                if (GetChildPopupWindow(rootElement)?.IsVisible == true) return;

                var childPopupWindow = GetCreatePopupFunc(rootElement)();
                if (childPopupWindow != null)
                {
                    // Must run before the other setters so the root and popup share a Guid; e.g.
                    // hovering inside popup A with Guid G gives the new popup G too.
                    SetGuid(rootElement, childPopupWindow);
                    SetParentElement(childPopupWindow, rootElement);
                    SetChildPopupWindow(rootElement, childPopupWindow);
                    SetMouseLocationWhenOpened(childPopupWindow, MousePositionProvider.GetMousePositionOnScreen());

                    var parentWindow = rootElement.FindParentWindow();

                    // Linking the containing window lets CloseAllChildPopups on that window reach
                    // the new popup.
                    if (parentWindow != null)
                        SetChildPopupWindow(parentWindow, childPopupWindow);

                    // Registered before Show so leaving the popup is handled from its first
                    // display.
                    MouseLeaveDelayed.AddMouseLeaveDelayedHandler(childPopupWindow, OnMouseLeavePopup);
                    childPopupWindow.Show();
                }
            }
            catch (Exception exception)
            {
                // Any failure while building or showing the popup is logged and not rethrown to
                // the event source.
                LogSessions.Main.LogExceptionUnique("in PopupTreeHelper.OnMouseHovered", exception);
            }
        }

        /// <summary>
        /// Leave handler for a popup window. It keeps the popup when the pointer is on its own
        /// root, trims the chain when the pointer is in another window of the same tree, and
        /// otherwise closes the whole tree at once.
        /// </summary>
        public static void OnMouseLeavePopup(object sender, RoutedEventArgs e)
        {
            var underMouse = HitTestHelper.GetElementUnderMouse();

            var window = (Window)sender;
            var guid = GetGuid(window);
            if (underMouse == null)
            {
                // Nothing is under the pointer, so every unpinned window of this tree closes
                // immediately.
                ClosePopupsTree(guid);
                return;
            }

            var childPopupWindow = GetChildPopupWindow(underMouse);
            // The pointer is back on the root element that opened this window, so it stays open.
            if (ReferenceEquals(childPopupWindow, window))
                return;

            var underMousePopup = underMouse.FindParentWindow();
            if (underMousePopup != null)
            {
                var underMousGuid = GetGuid(underMousePopup);
                if (underMousGuid.Equals(guid))
                {
                    // Same tree: only popups chained below the window now under the pointer close,
                    // so the user can move back to a parent popup without losing it.
                    CloseAllChildPopups(underMousePopup);
                    return;
                }
            }

            // The pointer is in a different tree or in a window without a Guid.
            ClosePopupsTree(guid);
        }

        /// <summary>
        /// Leave handler for a root element; unlike OnMouseLeavePopup, every close here goes
        /// through ActionDelayHelper with a delay and a condition lambda.
        /// </summary>
        public static async void OnMousLeaveRootElement(object sender, MouseEventArgs e)
        {
            var underMouse = HitTestHelper.GetElementUnderMouse();

            var rootElement = (DependencyObject)sender;
            var guid = GetGuid(rootElement);

            if (underMouse == null)
            {
                // The condition reports true when, after the delay, nothing is under the pointer,
                // or the root has no popup, or the pointer is not inside the root's popup; moving
                // onto the popup in time keeps the tree.
                await ActionDelayHelper.ExecuteWithDelayAsync(() => ClosePopupsTree(guid),
                                                              () =>
                                                              {
                                                                  var elementUnderMouse =
                                                                      HitTestHelper.GetElementUnderMouse();
                                                                  if (elementUnderMouse == null) return true;

                                                                  var rootChildPopupWindow =
                                                                      GetChildPopupWindow(rootElement);
                                                                  if (rootChildPopupWindow == null) return true;

                                                                  return ReferenceEquals(
                                                                      elementUnderMouse.FindParentWindow(),
                                                                      rootChildPopupWindow) == false;
                                                              },
                                                              GetDelayMs(null, BaseClosingPopupsDelaysMs));
                return;
            }

            // The whole block is skipped when the element under the pointer has the root element
            // itself as its ChildPopupWindow.
            if (!ReferenceEquals(GetChildPopupWindow(underMouse), rootElement))
            {
                var underMousePopup = underMouse.FindParentWindow();
                if (underMousePopup != null)
                {
                    var underMousGuid = GetGuid(underMousePopup);
                    // The pointer went to another window of the same tree, so only the root's own
                    // chain closes. The condition keeps it open if the pointer reaches the root's
                    // popup.
                    if (underMousGuid.Equals(guid))
                    {
                        var childPopupWindow = GetChildPopupWindow(rootElement);
                        if (childPopupWindow != null)
                        {
                            await ActionDelayHelper.ExecuteWithDelayAsync(() => CloseAllChildPopups(rootElement),
                                                                          () =>
                                                                          {
                                                                              var elementUnderMouse =
                                                                                  HitTestHelper.GetElementUnderMouse();
                                                                              var element =
                                                                                  elementUnderMouse
                                                                                      ?.FindParentWindow();

                                                                              return ReferenceEquals(element,
                                                                                  childPopupWindow) == false;
                                                                          },
                                                                          GetDelayMs(childPopupWindow,
                                                                              BaseClosingPopupsDelaysMs));
                        }
                        return;
                    }
                }

                // The pointer is outside this tree: all of it closes unless the pointer is inside
                // the root's popup.
                var cpw = GetChildPopupWindow(rootElement);
                if (cpw != null)
                    await ActionDelayHelper.ExecuteWithDelayAsync(() => ClosePopupsTree(guid),
                                                                  () =>
                                                                  {
                                                                      var elementUnderMouse =
                                                                          HitTestHelper.GetElementUnderMouse();
                                                                      var element = elementUnderMouse?.FindParentWindow();
                                                                      return ReferenceEquals(element, cpw) == false;
                                                                  },
                                                                  GetDelayMs(cpw, BaseClosingPopupsDelaysMs));
            }
        }

        /// <summary>
        /// Compares the tree Guid of the element directly under the pointer, not of its window.
        /// Because the Guid does not inherit, this is true only when the pointer is on a tagged
        /// root element or a popup window itself.
        /// </summary>
        public static bool IsMouseOverPopupTree(Guid popupTreeGuid)
        {
            var underMouse = HitTestHelper.GetElementUnderMouse();

            if (underMouse == null) return false;
            var guid = GetGuid(underMouse);
            return guid == popupTreeGuid;
        }

        /// <summary>
        /// Gives a new popup its tree Guid. If the root lies in a window with a non-empty Guid,
        /// that Guid is reused; otherwise a fresh one starts a new tree. The Guid is then written
        /// to both the root and the popup.
        /// </summary>
        public static void SetGuid(DependencyObject rootElement, Window popupWindow)
        {
            var parentWindow = rootElement.FindParentWindow();
            Guid guid;
            if (parentWindow != null && GetGuid(parentWindow) != Guid.Empty)
            {
                guid = GetGuid(parentWindow);
            }
            else
            {
                guid = Guid.NewGuid();
            }
            SetGuid(rootElement, guid);
            SetGuid(popupWindow, guid);
        }

        /// <summary>
        /// Closes every application window whose Guid matches, leaving pinned windows open; an
        /// empty Guid closes nothing.
        /// </summary>
        public static void ClosePopupsTree(Guid guid)
        {
            if (guid != Guid.Empty)
            {
                AppWindowsHelper.CloseWindows(x => GetGuid(x) == guid && PinableWindowHelper.GetIsPinned(x) == false);
            }
        }

        /// <summary>
        /// Trims the chain from the window that contains the given element.
        /// </summary>
        public static void CloseAllChildPopupsOfParentWindow(DependencyObject el)
        {
            CloseAllChildPopups(el.FindParentWindow());
        }

        /// <summary>
        /// Walks the ChildPopupWindow chain from obj, e.g. root to A to B, closing A then B. A
        /// pinned window stays open but the walk continues past it. A null obj does nothing.
        /// </summary>
        public static void CloseAllChildPopups(DependencyObject obj)
        {
            if (obj == null) return;

            var cw = GetChildPopupWindow(obj);
            while (cw != null)
            {
                PinableWindowHelper.CloseIfNotPinned(cw);
                cw = GetChildPopupWindow(cw);
            }
        }

        /// <summary>
        /// The window is not consulted; the base delay is returned as given.
        /// </summary>
        public static int GetDelayMs(Window wnd, int baseDelayMs = BaseClosingPopupsDelaysMs)
        {
            return baseDelayMs;
        }

        /// <summary>
        /// None of the position or size arguments affect the result; the base delay is returned as
        /// given.
        /// </summary>
        public static int GetDelayMs(double popupX, double popupY, double popupWidth, double popupHeight,
                                     Point initialMousePosition, Point currentMousePosition, int baseDelayMs)
        {
            return baseDelayMs;
        }
    }
}
