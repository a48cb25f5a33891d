using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Common;
using Math = System.Math;

namespace ZenreVex.Common
{
    /// <summary>
    /// Lists the machine's TCP connections with their owning process ids by running netstat and
    /// parsing its text output.
    /// </summary>
    public class LocalConnectionsProvider
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<LocalIPConnection> GetLocalConnectionsList()
        {
            LogSessions.Main.EnterMethod(MethodBase.GetCurrentMethod().Name);
            var watch = Stopwatch.StartNew();
            try
            {
                List<LocalIPConnection> actual = new List<LocalIPConnection>();

                var p = new Process();
                p.StartInfo.FileName = "cmd.exe";
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.RedirectStandardInput = true;
                p.StartInfo.RedirectStandardOutput = true;
                p.StartInfo.RedirectStandardError = true;
                p.StartInfo.CreateNoWindow = true;
                p.Start();
                // -ano prints numeric addresses plus the owning PID column, which ProcessId is
                // read from.
                p.StandardInput.WriteLine("netstat -ano");
                // Ends the shell so its output stream closes and ReadLine eventually returns null
                // to end the loop below.
                p.StandardInput.WriteLine("exit");
                Regex regex = new Regex(@"\s+", RegexOptions.Compiled);
                string s = null;
                while ((s = p.StandardOutput.ReadLine()) != null)
                {
                    try
                    { 
                        s = s.Trim();
                        // Bracketed addresses and wildcard "*:*" entries are skipped, so only
                        // plain address:port pairs reach parsing.
                        if (s.Contains("[") || s.Contains("*")) continue;
                        if (s.StartsWith("TCP") || s.StartsWith("UPD"))
                        {
                            s = regex.Replace(s, ",");
                            var splitted = s.Split(',');
                            actual.Add(new LocalIPConnection()
                            {
                                LocalAddress = IPPort.Parse(splitted[1]), OuterAddress = IPPort.Parse(splitted[2]), ProcessId = splitted[4].ToInt(), Protocol = s.StartsWith("TCP") ? NetworkProtocols.TCP : NetworkProtocols.UPD
                            });
                        }
                    }
                    catch (Exception e)
                    {
                        // One bad line is logged and skipped; the remaining lines still parse.
                        LogSessions.Main.LogException($"Failed to parse local connection output line \"{s}\"", e);
                    }
                }
                p.Close();
                return actual;
            }
            catch (Exception e)
            {
                LogSessions.Main.LogMessage("Failed to get local connections list", e);
                throw;
            }
            finally
            {
                watch.Stop();
                LogSessions.Main.LeaveMethod($"{MethodBase.GetCurrentMethod().Name} {watch.Elapsed}");
            }
        }
    }
}
