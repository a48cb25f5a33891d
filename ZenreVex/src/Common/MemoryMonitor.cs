using System.Threading;
using Common;
using Microsoft.Practices.Prism.Events;
using ZenreVex.Telemetry;

namespace ZenreVex.Common
{
    /// <summary>
    /// Published when the process uses more memory than its limit allows; caches free what they can.
    /// </summary>
    public class MemoryLimitReached : CompositePresentationEvent<MemoryEventArgs>
    {
    }

    /// <summary>
    /// The memory a process may use while importing, in megabytes.
    /// </summary>
    public class ImportMemoryLimitPolicy
    {
        private readonly long _limitMb;

        public ImportMemoryLimitPolicy(long limitMb)
        {
            _limitMb = limitMb;
        }

        public bool IsLimitReached(long usedMemoryMb)
        {
            return usedMemoryMb >= _limitMb;
        }
    }

    /// <summary>
    /// Checks the process's memory at a fixed interval and publishes MemoryLimitReached each time
    /// the policy says the limit is reached.
    /// </summary>
    public class MemoryMonitor
    {
        private readonly ImportMemoryLimitPolicy _policy;
        private readonly int _intervalMs;
        private readonly SessionAdvanced _log;
        private Timer _timer;

        public MemoryMonitor(ImportMemoryLimitPolicy policy, int intervalMs, SessionAdvanced log)
        {
            _policy = policy;
            _intervalMs = intervalMs;
            _log = log;
        }

        public MemoryMonitor Start()
        {
            _timer = new Timer(_ => Check(), null, _intervalMs, _intervalMs);
            return this;
        }

        private void Check()
        {
            var used = MemoryProvider.GetUsedMemoryMb();
            if (!_policy.IsLimitReached(used))
                return;
            _log.LogWarning("Memory limit reached: {0} mb", used);
            Telemetric.TrackEvent(TeleEvents.MemoryLimitReahed, TeleMetrics.UsedMemoryMb, used);
            Workflow.EventAggregator.GetEvent<MemoryLimitReached>().Publish(new MemoryEventArgs());
        }
    }
}
