namespace CalsaLia
{
    using System;
    using ZenreVex.Common;

    /// <summary>
    /// Writes full garbage collections to the main log.
    /// </summary>
    public class GCLogger
    {
        public void LogFullCollection(GCMemoryInfo info)
        {
            LogSessions.Main?.LogMessage($"Full GC #{info.Index}: pause {info.PauseDurations[0].TotalMilliseconds:0} ms, heap {info.HeapSizeBytes / 1024} KB, committed {info.TotalCommittedBytes / 1024} KB");
        }
    }
}
