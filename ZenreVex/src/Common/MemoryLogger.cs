using System.Threading;

namespace ZenreVex.Common
{
    /// <summary>
    /// Logs the memory the process uses once a minute.
    /// </summary>
    public class MemoryLogger
    {
        private Timer _timer;

        public MemoryLogger Start()
        {
            _timer = new Timer(_ => LogSessions.Main.LogString("Used memory (mb)", MemoryProvider.GetUsedMemoryMb().ToString()), null, 0, 60000);
            return this;
        }
    }
}
