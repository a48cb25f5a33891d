using System;
using System.Diagnostics;

namespace Common.Helpers
{
    public static class UrlHelper
    {
        /// <summary>
        /// Opens the address in the default browser; a failure is logged to the session.
        /// </summary>
        public static void OpenUrl(string url, SessionAdvanced log = null)
        {
            try
            {
                Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
            }
            catch (Exception e)
            {
                log?.LogException("Failed to open " + url, e);
            }
        }
    }
}
