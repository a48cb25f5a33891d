using System;
using System.Windows;

namespace ZenreVex.Common
{
    /// <summary>
    /// Forces a full garbage collection when a heavy window closes and logs the managed memory before
    /// and after it.
    /// </summary>
    public static class GCHelper
    {
        public static void CollectAndLog()
        {
            long before = GC.GetTotalMemory(false);
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            LogSessions.Main?.LogMessage($"GC: {before / 1024} KB -> {GC.GetTotalMemory(false) / 1024} KB");
        }

        public static T ToForceGCOnClosed<T>(this T wnd, Action collect) where T : Window
        {
            wnd.Closed += (s, e) => collect();
            return wnd;
        }
    }
}
