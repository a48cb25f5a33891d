/*
 * Places WPF windows inside a monitor's working area, either once on Loaded, at once, or on every
 * size change. Each path builds the rectangle of allowed top-left corners, which is the area
 * shrunk by the window size, and snaps a wanted corner to the nearest point in it through
 * RectExtensions.GetNearestPointTo, then writes Left and Top. Two attached bool properties start
 * this from XAML; their change handlers do not look at the new value.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;

namespace Common
{
	public static class WindowPositionHelper
	{
		public static readonly DependencyProperty OpenNearMouseToFitMonitorProperty =
			DependencyProperty.RegisterAttached(
				"OpenNearMouseToFitMonitor",
				typeof(bool),
				typeof(WindowPositionHelper),
				new PropertyMetadata(false, OpenNearMouseToFitMonitorChanged));

		public static readonly DependencyProperty AdjustPositionToFitMonitorProperty =
			DependencyProperty.RegisterAttached(
				"AdjustPositionToFitMonitor",
				typeof(bool),
				typeof(WindowPositionHelper),
				new PropertyMetadata(false, AdjustPositionToFitMonitorChanged));

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Rect GetPossibleTopLeftCornerArea(Rect workingArea, double wndWidth, double wndHeight)
		{
			// A corner inside the result keeps the whole window inside the area, e.g. area 0,0
			// 1920x1080 and window 800x600 give 0,0 1120x480; a window larger than the area gets
			// zero width or height, never negative.
			return new Rect(
				workingArea.X,
				workingArea.Y,
				Math.Max(0, workingArea.Width - wndWidth),
				Math.Max(0, workingArea.Height - wndHeight)
			);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool GetOpenNearMouseToFitMonitor(DependencyObject obj) => (bool)obj.GetValue(OpenNearMouseToFitMonitorProperty);

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetOpenNearMouseToFitMonitor(DependencyObject obj, bool value) => obj.SetValue(OpenNearMouseToFitMonitorProperty, value);

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void OpenNearMouseToFitMonitorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// The mouse is read when the property changes, and the monitor under it is the area;
			// the window itself is moved later, on Loaded.
			Point mousePos = MousePositionProvider.GetMousePositionOnScreen();
			SetOpenNearPointToFitArea(d.Cast<Window>(), WorkingAreaProvider.GetMonitorArea(mousePos), mousePos);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool GetAdjustPositionToFitMonitor(DependencyObject obj) => (bool)obj.GetValue(AdjustPositionToFitMonitorProperty);

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetAdjustPositionToFitMonitor(DependencyObject obj, bool value) => obj.SetValue(AdjustPositionToFitMonitorProperty, value);

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void AdjustPositionToFitMonitorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// Each change of the property adds another SizeChanged handler; none is removed here.
			Window wnd = (Window)d;
			wnd.SizeChanged += (s, e1) => {
				// Size changes before loading are ignored; after that the monitor is taken from
				// the window's own top-left corner, not the mouse, and the corner is pulled back
				// inside it.
				if (wnd.IsLoaded)
				{
					Point upperLeft = RectExtensions.GetNearestPointTo(GetPossibleTopLeftCornerArea(WorkingAreaProvider.GetMonitorArea(new Point(wnd.Left, wnd.Top)), wnd.ActualWidth, wnd.ActualHeight), new Point(wnd.Left, wnd.Top));
					wnd.Left = upperLeft.X;
					wnd.Top = upperLeft.Y;
				}
			};
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Window AdjustPositionToFitMonitor(this Window wnd)
		{
			// This fires AdjustPositionToFitMonitorChanged only if the value was not already true;
			// otherwise nothing new is attached.
			SetAdjustPositionToFitMonitor(wnd, true);
			return wnd;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Window SetOpenNearPointToFitArea(this Window wnd, Rect areaToFit, Point pointToOpen)
		{
			// ActualWidth and ActualHeight are only set after layout, so placement waits for
			// Loaded; areaToFit and pointToOpen are fixed at the time of this call.
			wnd.Loaded += (s, e) => {
				Point upperLeft = RectExtensions.GetNearestPointTo(GetPossibleTopLeftCornerArea(areaToFit, wnd.ActualWidth, wnd.ActualHeight), pointToOpen);
				wnd.Left = upperLeft.X;
				wnd.Top = upperLeft.Y;
			};
			return wnd;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void MoveWindowToFitMonitor(this Window wnd) {
			// The current corner is the target, so the window moves only as far as needed to fit
			// the monitor under the mouse.
			Point upperLeft = RectExtensions.GetNearestPointTo(GetPossibleTopLeftCornerArea(WorkingAreaProvider.GetMonitorAreaUnderMouse(), wnd.ActualWidth, wnd.ActualHeight), new Point(wnd.Left, wnd.Top));
			wnd.Left = upperLeft.X;
			wnd.Top = upperLeft.Y;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static T SetOpenInCenterMouse<T>(this T wnd) where T : Window
		{
			// The mouse point is fixed now, but the monitor is looked up from the mouse position
			// at Loaded time.
			Point mousePos = MousePositionProvider.GetMousePositionOnScreen();
			wnd.Loaded += (s, e) => {
				// The target corner is the mouse point shifted by minus half the window size, e.g.
				// mouse 1000,500 and window 400x200 aim at 800,400 before snapping.
				Point upperLeft = RectExtensions.GetNearestPointTo(GetPossibleTopLeftCornerArea(WorkingAreaProvider.GetMonitorAreaUnderMouse(), wnd.ActualWidth, wnd.ActualHeight), PointExtensions.Shift(mousePos, -wnd.ActualWidth / 2, -wnd.ActualHeight / 2));
				wnd.Left = upperLeft.X;
				wnd.Top = upperLeft.Y;
			};
			return wnd;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void MoveCenterToMouse(this Window wnd) {
			Point mousePos = MousePositionProvider.GetMousePositionOnScreen();
			// Same placement as SetOpenInCenterMouse, but applied at once with the current size.
			Point upperLeft = RectExtensions.GetNearestPointTo(GetPossibleTopLeftCornerArea(WorkingAreaProvider.GetMonitorAreaUnderMouse(), wnd.ActualWidth, wnd.ActualHeight), PointExtensions.Shift(mousePos, -wnd.ActualWidth / 2, -wnd.ActualHeight / 2));
			wnd.Left = upperLeft.X;
			wnd.Top = upperLeft.Y;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Window SetToOpenNearMouseToFitMonitor(this Window wnd, double dx = 0, double dy = 0)
		{
			// dx and dy offset the wanted corner from the mouse; the monitor and point are fixed
			// now, the window size is read on Loaded.
			var mousePos = MousePositionProvider.GetMousePositionOnScreen();
			Point location = new Point(mousePos.X + dx, mousePos.Y + dy);
			wnd.SetOpenNearPointToFitArea(WorkingAreaProvider.GetMonitorAreaUnderMouse(), location);
			return wnd;
		}
	}
}
