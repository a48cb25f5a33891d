using System.Collections.Generic;

namespace ZenreVex.Import
{
    /// <summary>
    /// Joins the observers of parallel build-stats workers into one: the first start reports
    /// started, the last worker to end reports stopped or completed.
    /// </summary>
    public class BuildStatsWorkerObserversController
    {
        private readonly IWorkerObserver _observer;
        private readonly HashSet<BuildStatsWorkerPararrelObserver> _working = new HashSet<BuildStatsWorkerPararrelObserver>();
        /// <summary>
        /// Set by any worker's preview stop and cleared on the next first start, so one stopped
        /// worker makes the whole run end as stopped.
        /// </summary>
        private bool _isStopping;

        public BuildStatsWorkerObserversController(IWorkerObserver observer)
        {
            _observer = observer;
        }

        public void OnBswStarted(BuildStatsWorkerPararrelObserver observer)
        {
            // HashSet.Add is false for an observer already in the set, so a repeated start is
            // ignored; only the start that makes the set non-empty reports.
            lock (_working)
                if (_working.Add(observer) && _working.Count == 1)
                {
                    _isStopping = false;
                    _observer?.OnStarted();
                }
        }

        public void OnBswPreviewStop(BuildStatsWorkerPararrelObserver observer)
        {
            // Reported once per run, however many workers preview a stop.
            lock (_working)
                if (!_isStopping)
                {
                    _isStopping = true;
                    _observer?.OnPreviewStopped();
                }
        }

        public void OnBswStopped(BuildStatsWorkerPararrelObserver observer)
        {
            OnBswEnded(observer);
        }

        public void OnBswCompleted(BuildStatsWorkerPararrelObserver observer)
        {
            OnBswEnded(observer);
        }

        private void OnBswEnded(BuildStatsWorkerPararrelObserver observer)
        {
            lock (_working)
            {
                // An observer never started, or ending a second time, is ignored; only the last
                // one to leave the set reports.
                if (!_working.Remove(observer) || _working.Count > 0)
                    return;

                if (_isStopping)
                    _observer?.OnStopped();
                else
                    _observer?.OnCompleted();
                // Reset so a run without a stop reports completed.
                _isStopping = false;
            }
        }
    }
}
