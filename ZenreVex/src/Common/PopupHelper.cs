/*
 * Attached properties and one extension method for WPF popups and windows. CloseOnClick closes a
 * Popup on a left mouse press. IsMainPopup and Player store a flag and a NicknameRoom on an
 * element. ParentPopupClosedObserver waits until the element is Loaded, then subscribes its
 * observer to the Closed event of the nearest parent Popup. The Window extension closes the window
 * when it is clicked without having been moved, then opens the main statistics popup for the given
 * player.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using Common;
using ZenreVex.DataView;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using Popup = System.Windows.Controls.Primitives.Popup;

namespace ZenreVex.Common
{
    public static class PopupHelper
    {
        public static readonly DependencyProperty CloseOnClickProperty = DependencyProperty.RegisterAttached(
            "CloseOnClick", typeof(bool), typeof(PopupHelper), new PropertyMetadata(false, (d, e) =>
            {
                // Only a change to true subscribes. After that, any left button press that reaches
                // the popup sets IsOpen to false.
                if ((bool)e.NewValue)
                    ((Popup)d).MouseLeftButtonDown += (s, e1) => ((Popup)s).IsOpen = false;
            }));

        public static readonly DependencyProperty IsMainPopupProperty = DependencyProperty.RegisterAttached(
            "IsMainPopup", typeof(bool), typeof(PopupHelper), new PropertyMetadata(false));

        public static readonly DependencyProperty PlayerProperty = DependencyProperty.RegisterAttached(
            "Player", typeof(NicknameRoom), typeof(PopupHelper), new PropertyMetadata(default(NicknameRoom)));

        // sets observer, which will be notified when the parent popup closes
        public static readonly DependencyProperty ParentPopupClosedObserverProperty = DependencyProperty.RegisterAttached(
            "ParentPopupClosedObserver", typeof(IParentPopupClosedObserver), typeof(PopupHelper), new PropertyMetadata(null,
                (d, e) =>
                {
                    // The parent lookup waits for Loaded, when the element sits in its tree.
                    // Setting the value to null subscribes nothing.
                    if (e.NewValue != null)
                        d.Cast<FrameworkElement>().Loaded += OnObservedElementLoaded;
                }));

        public static bool GetCloseOnClick(DependencyObject obj)
        {
            return (bool)obj.GetValue(CloseOnClickProperty);
        }

        public static void SetCloseOnClick(DependencyObject obj, bool value)
        {
            obj.SetValue(CloseOnClickProperty, value);
        }

        public static bool GetIsMainPopup(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsMainPopupProperty);
        }

        public static void SetIsMainPopup(DependencyObject obj, bool value)
        {
            obj.SetValue(IsMainPopupProperty, value);
        }
        public static NicknameRoom GetPlayer(DependencyObject obj)
        {
            return (NicknameRoom)obj.GetValue(PlayerProperty);
        }

        public static void SetPlayer(DependencyObject obj, NicknameRoom value)
        {
            obj.SetValue(PlayerProperty, value);
        }
        public static IParentPopupClosedObserver GetParentPopupClosedObserver(DependencyObject obj)
        {
            return (IParentPopupClosedObserver)obj.GetValue(ParentPopupClosedObserverProperty);
        }

        public static void SetParentPopupClosedObserver(DependencyObject obj, IParentPopupClosedObserver value)
        {
            obj.SetValue(ParentPopupClosedObserverProperty, value);
        }

        private static void OnObservedElementLoaded(object sender, RoutedEventArgs e)
        {
            var el = (FrameworkElement)sender;
            // The handler unsubscribes itself at once, so the Closed handler is attached once per
            // subscription, even if the element is loaded again.
            el.Loaded -= OnObservedElementLoaded;

            // The observer is read again inside the Closed handler rather than captured, so
            // whichever observer is set when the popup closes gets notified.
            if (GetParentPopupClosedObserver(el) != null)
                el.FindParent<Popup>().Closed += (s, e1) => GetParentPopupClosedObserver(el).OnParentPopupClosed();
        }

        // when the window is clicked without moving it - it closes and the main popup opens
        public static Window ToOpenMainPopupOnClickWithoutMove(this Window wnd, NicknameRoom player, GameTypeOption gameType, StatisticsViewContext context, Hand currentHand = null)
        {
            // This pairs with the GetMouseMovedOnce check in the handler below: a press after the
            // window has been moved returns early, so moving the window does not swap it for the
            // main popup.
            wnd.SetToMonitorMouseMove(true);
            wnd.PreviewMouseLeftButtonDown += (s, e) =>
            {
                if (wnd.GetMouseMovedOnce())
                    return;

                // The window closes first, then the main popup opens with the captured player,
                // game type, context and hand. The method returns the same window so calls can be
                // chained.
                wnd.Close();
                StatisticsPopupService.ShowMainPopup(player.Nickname, player.Room, gameType, context, currentHand, null, false);
            };

            return wnd;
        }
    }
}
