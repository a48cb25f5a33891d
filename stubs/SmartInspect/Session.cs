// Stand-in for Gurock.SmartInspect (not served on NuGet): a session writes one line per entry
// (time, session name, level, title), followed by the entry's details, if any.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;

namespace Gurock.SmartInspect
{
    /// <summary>
    /// A named logging channel of a SmartInspect instance.
    /// </summary>
    public class Session
    {
        private readonly SmartInspect _parent;
        private readonly Dictionary<string, int> _counters = new Dictionary<string, int>();

        public Session(SmartInspect parent, string name)
        {
            _parent = parent;
            Name = name;
            Active = true;
        }

        public string Name { get; set; }

        public bool Active { get; set; }

        public bool IsOn()
        {
            return Active && _parent.Enabled;
        }

        /// <summary>
        /// Every level is written in this stub. SmartInspect also drops entries below the Level of
        /// its SmartInspect instance.
        /// </summary>
        protected void Log(Level level, string title, string details = null)
        {
            if (!IsOn())
                return;
            string text = string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}: {3}{4}", DateTime.Now, Name, level, title, Environment.NewLine);
            if (details != null)
                text += details + Environment.NewLine;
            _parent.Write(text);
        }

        public void ClearAll() { Log(Level.Control, "Clear all"); }

        public void LogVerbose(string title) { Log(Level.Verbose, title); }

        public void LogMessage(string title, params object[] args) { Log(Level.Message, args.Length == 0 ? title : string.Format(title, args)); }

        public void LogWarning(string title, params object[] args) { Log(Level.Warning, args.Length == 0 ? title : string.Format(title, args)); }

        public void LogError(string title) { Log(Level.Error, title); }

        public void LogException(string title, Exception e) { Log(Level.Error, title, e?.ToString()); }

        public void LogString(string name, string value) { LogString(Level.Message, name, value); }

        public void LogString(Level level, string name, string value) { Log(level, name + " = \"" + value + "\""); }

        public void LogInt(string name, int value) { Log(Level.Message, name + " = " + value); }

        public void LogObjectValue(string name, object value) { Log(Level.Message, name + " = " + (value ?? "<null>")); }

        public void LogObject(string title, object instance) { Log(Level.Message, title, instance?.ToString() ?? "<null>"); }

        public void LogStackTrace(string title, StackTrace stackTrace) { Log(Level.Message, title, stackTrace.ToString()); }

        public void LogCustomContext(string title, LogEntryType lt, ViewerContext ctx) { Log(Level.Message, title, ctx.ViewerData); }

        public void LogSystem()
        {
            Log(Level.Message, "System information", string.Join(Environment.NewLine,
                "Application: " + _parent.AppName,
                "Operating system: " + Environment.OSVersion,
                "Runtime: " + Environment.Version + (Environment.Is64BitProcess ? ", 64-bit" : ", 32-bit"),
                "Machine: " + Environment.MachineName,
                "User: " + Environment.UserName,
                "Processors: " + Environment.ProcessorCount,
                "Current directory: " + Environment.CurrentDirectory));
        }

        public void IncCounter(string name)
        {
            int value;
            lock (_counters)
                _counters[name] = value = (_counters.TryGetValue(name, out int old) ? old : 0) + 1;
            Log(Level.Message, name + " = " + value);
        }

        public void WatchInt(string name, int value) { Log(Level.Message, name + " = " + value); }

        public void WatchDouble(string name, double value) { Log(Level.Message, name + " = " + value.ToString(CultureInfo.InvariantCulture)); }

        public void EnterMethod(string methodName) { Log(Level.Message, "Enter method: " + methodName); }

        public void EnterMethod(string methodNameFmt, params object[] args) { EnterMethod(string.Format(methodNameFmt, args)); }

        public void LeaveMethod(string methodName) { Log(Level.Message, "Leave method: " + methodName); }

        public void LeaveMethod(string methodNameFmt, params object[] args) { LeaveMethod(string.Format(methodNameFmt, args)); }

        public void EnterThread(string threadName) { Log(Level.Message, "Enter thread: " + threadName); }

        public void LeaveThread(string threadName) { Log(Level.Message, "Leave thread: " + threadName); }
    }
}
