using System;
using System.Windows;
using System.Windows.Input;
using Common;

namespace ZenreVex.Common
{
	/// <summary>
	/// Mouse behaviours of popup windows: moving by the right button, pinning, closing on a click,
	/// and fitting the working area.
	/// </summary>
	public static class PopupWindowExtensions
	{
		private static readonly DependencyProperty RightDragStartProperty = DependencyProperty.RegisterAttached(
			"RightDragStart", typeof(Point?), typeof(PopupWindowExtensions), new PropertyMetadata(null));

		private static readonly DependencyProperty IsMovedByRightMouseProperty = DependencyProperty.RegisterAttached(
			"IsMovedByRightMouse", typeof(bool), typeof(PopupWindowExtensions), new PropertyMetadata(false));

		/// <summary>
		/// Dragging with the right button held moves the window.
		/// </summary>
		public static T ToMoveByRightMouse<T>(this T wnd) where T : Window
		{
			wnd.MouseRightButtonDown += (s, e) =>
			{
				wnd.SetValue(RightDragStartProperty, MousePositionProvider.GetMousePositionOnScreen());
				wnd.SetValue(IsMovedByRightMouseProperty, false);
				wnd.CaptureMouse();
			};
			wnd.MouseMove += (s, e) =>
			{
				var start = (Point?)wnd.GetValue(RightDragStartProperty);
				if (start == null || e.RightButton != MouseButtonState.Pressed)
					return;
				var position = MousePositionProvider.GetMousePositionOnScreen();
				wnd.Left += position.X - start.Value.X;
				wnd.Top += position.Y - start.Value.Y;
				wnd.SetValue(RightDragStartProperty, position);
				wnd.SetValue(IsMovedByRightMouseProperty, true);
			};
			wnd.MouseRightButtonUp += (s, e) =>
			{
				wnd.SetValue(RightDragStartProperty, null);
				wnd.ReleaseMouseCapture();
			};
			return wnd;
		}

		/// <summary>
		/// A right click closes the window; a right drag that moved it (ToMoveByRightMouse) does not.
		/// </summary>
		public static T ToCloseOnRightClick<T>(this T wnd) where T : Window
		{
			wnd.MouseRightButtonUp += (s, e) =>
			{
				if (!(bool)wnd.GetValue(IsMovedByRightMouseProperty))
					wnd.Close();
			};
			return wnd;
		}

		/// <summary>
		/// With close set, a left click closes the window, unless it is pinned or the condition (when
		/// given) fails.
		/// </summary>
		public static T ToCloseOnLeftClick<T>(this T wnd, bool close, Func<bool> condition) where T : Window
		{
			if (close)
				wnd.MouseLeftButtonUp += (s, e) =>
				{
					if (condition == null || condition())
						PinableWindowHelper.CloseIfNotPinned(wnd);
				};
			return wnd;
		}

		/// <summary>
		/// A right click pins the window, or unpins it when pinned.
		/// </summary>
		public static T ToPinOnRightClick<T>(this T wnd) where T : Window
		{
			wnd.MouseRightButtonUp += (s, e) => PinableWindowHelper.SetIsPinned(wnd, !PinableWindowHelper.GetIsPinned(wnd));
			return wnd;
		}

		/// <summary>
		/// With pin set, moving the window once it is shown pins it.
		/// </summary>
		public static T ToPinOnMoved<T>(this T wnd, bool pin) where T : Window
		{
			if (pin)
				wnd.LocationChanged += (s, e) =>
				{
					if (wnd.IsLoaded)
						PinableWindowHelper.SetIsPinned(wnd, true);
				};
			return wnd;
		}

		public static T ReduceHeightToFitWorkingArea<T>(this T wnd) where T : Window
		{
			wnd.MaxHeight = SystemParameters.WorkArea.Height;
			return wnd;
		}
	}
}
