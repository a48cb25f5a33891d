using System;
using System.Diagnostics;
using System.IO;
using ZenreVex.Common;

namespace ZenreVex.PokerMaster.Helpers
{
    /// <summary>
    /// Finds the packet capture driver (WinPcap or Npcap) and runs its installer, shipped beside
    /// the program, silently.
    /// </summary>
    public static class WinPCapInstallHelper
    {
        private const string InstallerName = "WinPcap.exe";

        public static bool IsWinPCapInstalled()
        {
            // Npcap puts its wpcap.dll in an Npcap subfolder of the system directory, so both
            // places count.
            return File.Exists(Path.Combine(Environment.SystemDirectory, "wpcap.dll")) || File.Exists(Path.Combine(Environment.SystemDirectory, "Npcap", "wpcap.dll"));
        }

        public static void Install()
        {
            var installer = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, InstallerName);
            if (!File.Exists(installer))
            {
                LogSessions.Live.LogWarning($"WinPCap installer {installer} not found.");
                return;
            }
            // "runas" asks for elevation and needs UseShellExecute. "/S" runs the installer
            // silently. Start may return null, and the call blocks until the installer exits.
            using (var process = Process.Start(new ProcessStartInfo(installer, "/S") { UseShellExecute = true, Verb = "runas" }))
                process?.WaitForExit();
        }
    }
}
