using System;
using System.Linq;
using System.Windows;

namespace ZenreVex.DataView
{
	/// <summary>
	/// Finds and closes the application's open windows.
	/// </summary>
	public static class AppWindowsHelper
	{
		public static Window FindWindow(Func<Window, bool> predicate)
		{
			return Application.Current?.Windows.OfType<Window>().FirstOrDefault(predicate);
		}

		public static void CloseWindows(Func<Window, bool> predicate)
		{
			// The list is taken first, since closing a window changes Application.Windows.
			Application.Current?.Windows.OfType<Window>().Where(predicate).ToList().ForEach(x => x.Close());
		}
	}
}
