using System;
using System.Collections.Generic;
using Gurock.SmartInspect;

namespace Common
{
    /// <summary>
    /// A SmartInspect session that can also log an error or exception only the first time its key is
    /// seen, and log an exception at a given level.
    /// </summary>
    public class SessionAdvanced : Session
    {
        private readonly HashSet<string> _loggedKeys = new HashSet<string>();

        public SessionAdvanced(SmartInspect parent, string name) : base(parent, name)
        {
        }

        public void LogException(string title, Exception e, Level level)
        {
            Log(level, title, e?.ToString());
        }

        /// <summary>
        /// Logs the exception unless one with the same key (default: the title and the exception's
        /// type and message) was logged before.
        /// </summary>
        public void LogExceptionUnique(string title, Exception e, object key = null, Level level = Level.Error)
        {
            if (IsFirst(key?.ToString() ?? title + "|" + e?.GetType().FullName + "|" + e?.Message))
                Log(level, title, e?.ToString());
        }

        /// <summary>
        /// Logs the error unless one with the same key (default: the title) was logged before.
        /// </summary>
        public void LogErrorUnqiue(string title, object key = null, Level level = Level.Error)
        {
            if (IsFirst(key?.ToString() ?? title))
                Log(level, title);
        }

        private bool IsFirst(string key)
        {
            lock (_loggedKeys)
                return _loggedKeys.Add(key);
        }
    }
}
