using System.Windows;

namespace ZenreVex.Common
{
    /// <summary>
    /// Application-wide shutdown state and the shutdown itself.
    /// </summary>
    public static class ApplicationHelper
    {
        public static bool IsUnhandledExceptionCatched { get; set; }

        public static bool IsShuttingDown { get; private set; }

        /// <summary>
        /// Marks the application as shutting down and shuts it down on its dispatcher.
        /// </summary>
        public static void ShutDown()
        {
            IsShuttingDown = true;
            var app = Application.Current;
            app?.Dispatcher.BeginInvoke(new System.Action(() => app.Shutdown()));
        }
    }
}
