using System.Threading;
using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// Writes thread-pool availability on each timer tick.
    /// </summary>
    public class ThreadPoolLogger : ActionTimer
    {
        public ThreadPoolLogger() : base(10000, null)
        {
            
        }

        public override void Action()
        {
            int workerThreads = 0;
            int asyncThreads = 0;
            // These are free threads, not busy ones. Busy threads are the maximum minus these.
            ThreadPool.GetAvailableThreads(out workerThreads, out asyncThreads);
            LogSessions.Main.WatchInt("Available threads: workerThreads", workerThreads);
            LogSessions.Main.WatchInt("Available threads: asyncThreads", asyncThreads);
        }
    }
}
