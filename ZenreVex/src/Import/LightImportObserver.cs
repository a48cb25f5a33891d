using System.Diagnostics;
using System.Threading;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Import
{
    /// <summary>
    /// Counts the hands an import worker handles and measures its speed; subclasses tell the
    /// progress.
    /// </summary>
    public abstract class LightImportObserver : IEnumerationWorkerObserver<HandLightParseResult>
    {
        private readonly Stopwatch _clock = new Stopwatch();
        /// <summary>
        /// Public fields so Interlocked can take them by ref; several threads may report handled
        /// items.
        /// </summary>
        public int HandsProcessedCount;
        public int DuplicatesCount;
        public bool IsCompleted;

        /// <summary>
        /// Hands per second since the start.
        /// </summary>
        public double Speed => _clock.Elapsed.TotalSeconds > 0 ? HandsProcessedCount / _clock.Elapsed.TotalSeconds : 0;

        public abstract double ProgressPercents { get; }
        public abstract string ProgressDetails { get; }

        public void OnPreviewStarted()
        {
        }

        public void OnStarted()
        {
            IsCompleted = false;
            // Speed counts from here, for example 500 hands 2 s after the start gives 250 per
            // second. HandsProcessedCount is not reset on a restart.
            _clock.Restart();
        }

        public void OnPreviewStopped()
        {
        }

        public void OnStopped()
        {
            // Stopping the clock freezes Speed at its final value.
            _clock.Stop();
        }

        public void OnCompleted()
        {
            _clock.Stop();
            IsCompleted = true;
        }

        public void OnItemHandled(HandLightParseResult item)
        {
            Interlocked.Increment(ref HandsProcessedCount);
        }
    }
}
