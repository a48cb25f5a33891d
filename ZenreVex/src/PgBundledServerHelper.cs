using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Common;
using ZenreVex.Config;

namespace ZenreVex
{
    /// <summary>
    /// Runs the PostgreSQL server shipped with the program through its pg_ctl.
    /// </summary>
    public static class PgBundledServerHelper
    {
        public static string PgsqlBinDirectory => Directories.Root + "\\pgsql\\bin";

        /// <summary>
        /// A folder is a cluster when initdb has written its PG_VERSION file there.
        /// </summary>
        public static bool IsDatabaseCluster(string directory)
        {
            return File.Exists(Path.Combine(directory, "PG_VERSION"));
        }

        /// <summary>
        /// False too when the bundled server is not installed (no pg_ctl).
        /// </summary>
        public static bool IsServerActive(string dataDirectory, SessionAdvanced session)
        {
            bool isActive;
            try
            {
                isActive = RunPgCtl($"status -D \"{dataDirectory}\"") == 0;
            }
            catch (System.ComponentModel.Win32Exception)
            {
                isActive = false;
            }
            session.LogMessage($"Bundled server on {dataDirectory} is {(isActive ? "active" : "not active")}");
            return isActive;
        }

        public static Task<bool> IsServerActiveAsync(string dataDirectory, SessionAdvanced session)
        {
            return Task.Run(() => IsServerActive(dataDirectory, session));
        }

        /// <summary>
        /// The start that waits for its folder to become a cluster.
        /// </summary>
        private static (string DataDirectory, int Port, string LogFileName)? pendingStart;

        /// <summary>
        /// Starts the server on the cluster and port and waits until it accepts connections; the
        /// server's log goes to logFileName when one is given. A folder that is no cluster yet
        /// can't start: the start is left to InitDatabaseCluster, which makes the cluster.
        /// </summary>
        public static void StartServer(string dataDirectory, int port, string logFileName)
        {
            if (!IsDatabaseCluster(dataDirectory))
            {
                pendingStart = (dataDirectory, port, logFileName);
                return;
            }

            if (logFileName != null)
                Directory.CreateDirectory(Path.GetDirectoryName(logFileName));

            int exitCode = RunPgCtl($"start -w -D \"{dataDirectory}\" -o \"-p {port}\"" + (logFileName == null ? "" : $" -l \"{logFileName}\""));
            if (exitCode != 0)
                throw new InvalidOperationException($"pg_ctl failed to start the server on {dataDirectory}:{port} (exit code {exitCode})");
        }

        public static Task StartServerAsync(string dataDirectory, int port, string logFileName)
        {
            return Task.Run(() => StartServer(dataDirectory, port, logFileName));
        }

        /// <summary>
        /// Makes a new cluster in the folder with initdb: superuser postgres, trusted local
        /// connections, UTF8; then starts the server that was asked for on it.
        /// </summary>
        public static void InitDatabaseCluster(string directory)
        {
            int exitCode = Run("initdb", $"-D \"{directory}\" -U postgres -A trust -E UTF8");
            if (exitCode != 0)
                throw new InvalidOperationException($"initdb failed on {directory} (exit code {exitCode})");

            if (pendingStart?.DataDirectory == directory)
            {
                var start = pendingStart.Value;
                pendingStart = null;
                StartServer(start.DataDirectory, start.Port, start.LogFileName);
            }
        }

        private static int RunPgCtl(string arguments)
        {
            return Run("pg_ctl", arguments);
        }

        private static int Run(string program, string arguments)
        {
            using (Process process = Process.Start(new ProcessStartInfo(Path.Combine(PgsqlBinDirectory, program), arguments) { UseShellExecute = false, CreateNoWindow = true }))
            {
                process.WaitForExit();
                return process.ExitCode;
            }
        }
    }
}
