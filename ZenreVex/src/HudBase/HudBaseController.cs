using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using Common;

namespace HudBase
{
	/// <summary>
	/// Shows HUD windows over poker table windows, keeps each glued to its table, and reports when a
	/// table window moves, changes size or closes.
	/// </summary>
	public class HudBaseController
	{
		/// <summary>
		/// The hook is set on the whole range between these two values. OnWinEvent drops every
		/// event but these two.
		/// </summary>
		private const uint EVENT_OBJECT_DESTROY = 0x8001, EVENT_OBJECT_LOCATIONCHANGE = 0x800B;
		/// <summary>
		/// unchecked because 0x80000000 doesn't fit in a signed int.
		/// </summary>
		private const int WS_POPUP = unchecked((int)0x80000000), WS_VISIBLE = 0x10000000;
		private const int WS_EX_TOPMOST = 0x8, WS_EX_TOOLWINDOW = 0x80, WS_EX_NOACTIVATE = 0x08000000;

		private delegate void WinEventProc(IntPtr hook, uint eventType, IntPtr hwnd, int idObject, int idChild, uint thread, uint time);

		[DllImport("user32.dll")]
		private static extern IntPtr SetWinEventHook(uint eventMin, uint eventMax, IntPtr module, WinEventProc proc, uint processId, uint threadId, uint flags);

		[DllImport("user32.dll")]
		private static extern bool UnhookWinEvent(IntPtr hook);

		[DllImport("user32.dll")]
		private static extern uint GetWindowThreadProcessId(IntPtr hwnd, out uint processId);

		private class TrackedTable
		{
			public IntPtr Hook;
			public Rect? ClientArea;
			public HwndSource Hud;
			public double GapX;
			public double GapY;
		}

		/// <summary>
		/// The delegate is kept in a field so it isn't collected while native hooks still call it.
		/// </summary>
		private readonly WinEventProc winEventProc;
		private readonly Dictionary<IntPtr, TrackedTable> tables = new Dictionary<IntPtr, TrackedTable>();

		public event Action<IntPtr> WindowMoved;
		public event Action<IntPtr> WindowSizeChanged;
		public event Action<IntPtr> WindowClosed;

		public HudBaseController()
		{
			winEventProc = OnWinEvent;
		}

		/// <summary>
		/// Shows content in a transparent window owned by the table at area (DPI units), which lies
		/// gapX and gapY outside the table's client area; transparent pixels let clicks through.
		/// </summary>
		public HwndSource ShowHudBaseOnWindow(IntPtr tableHwnd, FrameworkElement content, Rect area, double gapX, double gapY, bool isTopmost)
		{
			// The area's values are truncated to whole DPI units, then converted to pixels.
			var hud = new HwndSource(new HwndSourceParameters("HUD")
			{
				WindowStyle = WS_POPUP | WS_VISIBLE,
				ExtendedWindowStyle = WS_EX_TOOLWINDOW | WS_EX_NOACTIVATE | (isTopmost ? WS_EX_TOPMOST : 0),
				ParentWindow = tableHwnd,
				UsesPerPixelOpacity = true,
				PositionX = ((int)area.Left).FromDpiPixelsToPixels(),
				PositionY = ((int)area.Top).FromDpiPixelsToPixels(),
				Width = ((int)area.Width).FromDpiPixelsToPixels(),
				Height = ((int)area.Height).FromDpiPixelsToPixels()
			}) { RootVisual = content };

			// A second HUD on the same table replaces the tracking entry and unhooks the old hook.
			if (tables.TryGetValue(tableHwnd, out var old))
				UnhookWinEvent(old.Hook);
			// The hook watches only the table's own process and thread.
			uint threadId = GetWindowThreadProcessId(tableHwnd, out uint processId);
			tables[tableHwnd] = new TrackedTable
			{
				Hook = SetWinEventHook(EVENT_OBJECT_DESTROY, EVENT_OBJECT_LOCATIONCHANGE, IntPtr.Zero, winEventProc, processId, threadId, 0),
				ClientArea = WinApiHelper.GetClientArea(tableHwnd),
				Hud = hud,
				GapX = gapX,
				GapY = gapY
			};
			return hud;
		}

		private void OnWinEvent(IntPtr hook, uint eventType, IntPtr hwnd, int idObject, int idChild, uint thread, uint time)
		{
			// idObject 0 is OBJID_WINDOW. Events of child objects and of windows not tracked are
			// ignored.
			if (idObject != 0 || !tables.TryGetValue(hwnd, out var table))
				return;

			if (eventType == EVENT_OBJECT_DESTROY)
			{
				UnhookWinEvent(table.Hook);
				tables.Remove(hwnd);
				WindowClosed?.Invoke(hwnd);
				return;
			}

			if (eventType != EVENT_OBJECT_LOCATIONCHANGE)
				return;

			var area = WinApiHelper.GetClientArea(hwnd);
			// An unreadable or unchanged client area does nothing.
			if (area == null || area == table.ClientArea)
				return;

			var previous = table.ClientArea;
			table.ClientArea = area;
			// A size change, or the first readable area, only raises WindowSizeChanged. The HUD is
			// not moved here.
			if (previous == null || previous.Value.Size != area.Value.Size)
			{
				WindowSizeChanged?.Invoke(hwnd);
				return;
			}

			if (table.Hud != null && !table.Hud.IsDisposed)
			{
				var hudArea = WinApiHelper.ToRect(GetWindowRect(table.Hud.Handle));
				// On a pure move, the HUD keeps its pixel size and is placed gapX left of and gapY
				// above the client area. For example, a client left of 100 with gapX 10 gives 90
				// DPI units before conversion.
				WinApiHelper.MoveWindow(table.Hud.Handle, ((int)(area.Value.Left - table.GapX)).FromDpiPixelsToPixels(), ((int)(area.Value.Top - table.GapY)).FromDpiPixelsToPixels(), (int)hudArea.Width, (int)hudArea.Height, true);
			}
			WindowMoved?.Invoke(hwnd);
		}

		[DllImport("user32.dll", EntryPoint = "GetWindowRect")]
		private static extern bool GetWindowRect(IntPtr hwnd, out WinApiHelper.RECT rect);

		private static WinApiHelper.RECT GetWindowRect(IntPtr hwnd)
		{
			GetWindowRect(hwnd, out WinApiHelper.RECT rect);
			return rect;
		}
	}
}
