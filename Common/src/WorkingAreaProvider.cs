/*
 * Finds the working area of the monitor that holds a point, through the Win32 MonitorFromPoint and
 * GetMonitorInfo calls. The point arrives in DPI-scaled units and is turned into physical pixels
 * for the lookup. The rcWork rectangle found is turned back into DPI-scaled units, so callers stay
 * in WPF coordinates.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;

namespace Common
{
	public class WorkingAreaProvider
	{
		#region Implementation
		// map points to monitors
		// https://msdn.microsoft.com/en-us/library/windows/desktop/dd145062(v=vs.85).aspx
		// https://msdn.microsoft.com/en-us/library/windows/desktop/dd162897(v=vs.85).aspx
		// https://msdn.microsoft.com/en-us/library/windows/desktop/dd145064(v=vs.85).aspx
		private enum MONITOR_FROM { MONITOR_DEFAULTTONULL, MONITOR_DEFAULTTOPRIMARY, MONITOR_DEFAULTTONEAREST }
		/// <summary>
		/// Sequential layout matches the native MONITORINFO struct field by field; cbSize must hold
		/// its byte size before GetMonitorInfo is called.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		private struct MONITORINFO
		{
			public int cbSize;
			public WinApiHelper.RECT rcMonitor;
			public WinApiHelper.RECT rcWork;
			public uint dwFlags;
		}
		//https://msdn.microsoft.com/ru-ru/library/windows/desktop/dd183532(v=vs.85).aspx
		[DllImport("user32.dll", SetLastError = true, EntryPoint = "MonitorFromPoint")]
		static extern IntPtr MonitorFromPoint(System.Drawing.Point p, MONITOR_FROM flags);
		// GetMonitorInfo
		//https://msdn.microsoft.com/en-us/library/windows/desktop/dd144901(v=vs.85).aspx
		[DllImport("user32.dll", EntryPoint = "GetMonitorInfo")]
		private static extern bool GetMonitorInfo(IntPtr hMonitor, ref MONITORINFO lpmi);

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Rect GetMonitorAreaUnderMouse() => GetMonitorArea(MousePositionProvider.GetMousePositionOnScreen());

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Rect GetMonitorArea(Point point)
		{
			var hmonitor = MonitorFromPoint(
				new System.Drawing.Point(
					(int)DpiPixelExtensions.FromDpiPixelsToPixels(point.X),
					(int)DpiPixelExtensions.FromDpiPixelsToPixels(point.Y)
				), MONITOR_FROM.MONITOR_DEFAULTTONULL
			);
			// A point outside every monitor gives no handle, so the lookup retries at pixel 1,1,
			// which lies on the primary monitor since its origin is 0,0.
			if (hmonitor == IntPtr.Zero)
				hmonitor = MonitorFromPoint(new System.Drawing.Point(1, 1), MONITOR_FROM.MONITOR_DEFAULTTONULL);
			
			// If even the retry fails, the error from WinApiHelper.GetLastError goes into the
			// exception message.
			if (hmonitor == IntPtr.Zero)
				throw new InvalidOperationException("hMonitor is zero.Error code = " + WinApiHelper.GetLastError());
			else {
				MONITORINFO monitorInfo = new MONITORINFO();
				monitorInfo.cbSize = Marshal.SizeOf(monitorInfo);
								
				GetMonitorInfo(hmonitor, ref monitorInfo);
				// rcWork, not rcMonitor, is returned, so space the system reserves, such as the
				// taskbar, is left out.
				return WinApiHelper.ToRect(monitorInfo.rcWork).InDpiPixels();
			}
		}
		#endregion
	}
}
