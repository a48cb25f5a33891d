using System;
using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// Reads the machine's physical memory that is still free and the memory this process uses.
    /// </summary>
    public class MemoryProvider
    {
        private readonly SessionAdvanced _log;

        public MemoryProvider(SessionAdvanced log)
        {
            _log = log;
        }

        public long GetAvailableMemoryMb()
        {
            var info = GC.GetGCMemoryInfo();
            var available = (info.TotalAvailableMemoryBytes - info.MemoryLoadBytes) >> 20;
            _log.LogString("Available memory (mb)", available.ToString());
            return available;
        }

        public static long GetUsedMemoryMb()
        {
            return Environment.WorkingSet >> 20;
        }
    }
}
