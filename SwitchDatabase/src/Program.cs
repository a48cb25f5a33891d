namespace SwitchDatabase
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using Common;
    using ZenreVex.Database;

    /// <summary>
    /// Started by the Databases screen with the tracker's new database settings (a ConfigDbServer
    /// serialized by ProtoHelper): waits until the tracker has closed, saves the settings in the
    /// tracker's Config folder and starts the tracker again.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var config = ProtoHelper.Deserialize<ConfigDbServer>(args[0]);

            foreach (var tracker in Process.GetProcessesByName("CalsaLia"))
            {
                tracker.WaitForExit();
            }

            config.Save();
            Process.Start(new ProcessStartInfo(Path.Combine(AppContext.BaseDirectory, "CalsaLia.exe")) { WorkingDirectory = Environment.CurrentDirectory });
        }
    }
}
