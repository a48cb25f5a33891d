namespace CalsaLia
{
    using System;

    /// <summary>
    /// Hands each full garbage collection whose pause is at least the given number of milliseconds to a <see cref="GCLogger"/>.
    /// </summary>
    public class GCNotifier
    {
        private readonly GCLogger _logger;
        private readonly int _minPauseMs;
        private long _lastIndex;

        public GCNotifier(GCLogger logger, int minPauseMs)
        {
            _logger = logger;
            _minPauseMs = minPauseMs;
            new Sentinel(this);
        }

        private void OnGen2Collection()
        {
            var info = GC.GetGCMemoryInfo(GCKind.FullBlocking);
            var background = GC.GetGCMemoryInfo(GCKind.Background);

            if (background.Index > info.Index)
            {
                info = background;
            }

            if (info.Index > _lastIndex && info.PauseDurations[0].TotalMilliseconds >= _minPauseMs)
            {
                _logger.LogFullCollection(info);
            }

            _lastIndex = Math.Max(_lastIndex, info.Index);
        }

        /// <summary>
        /// An unreachable object that revives itself in its finalizer; once in generation 2 it is finalized after each full collection.
        /// </summary>
        private class Sentinel
        {
            private readonly GCNotifier _owner;

            public Sentinel(GCNotifier owner)
            {
                _owner = owner;
            }

            ~Sentinel()
            {
                if (Environment.HasShutdownStarted)
                {
                    return;
                }

                _owner.OnGen2Collection();
                GC.ReRegisterForFinalize(this);
            }
        }
    }
}
