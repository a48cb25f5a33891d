/*
 * Tracks one parallel build-stats worker's state for its controller: how many hands were handled
 * or failed, whether it is working, stopping or saving the players cache, and how long that save
 * took. The lifecycle callbacks update the flags first and then notify Controller, so the
 * controller reads the new state.
 */
using System.Diagnostics;

namespace ZenreVex.Import
{
    public class BuildStatsWorkerPararrelObserver : IBuildStatsWorkerObserver
    {
        /// <summary>
        /// Must be set before any start or stop callback fires, because those callbacks use it
        /// without a null check.
        /// </summary>
        public BuildStatsWorkerObserversController Controller { get; set; }

        public int HandsProcessedCount;
        public bool IsWorking;
        public bool IsStopping;

        public bool IsSavingPlayers;

        public int ErrorsCount = 0;
        public Stopwatch SavingPlayersClock = new Stopwatch();

        public void OnItemHandled(ParseAndProcess.Hand item)
        {
            HandsProcessedCount++;
        }

        public void OnPreviewStarted()
        {
            IsWorking = true;
        }

        public void OnStarted()
        {
            Controller.OnBswStarted(this);
        }

        public void OnPreviewStopped()
        {
            IsStopping = true;
            Controller.OnBswPreviewStop(this);
        }

        public void OnStopped()
        {
            IsWorking = false;
            IsStopping = false;
            Controller.OnBswStopped(this);
        }

        public void OnCompleted()
        {
            IsStopping = false;
            IsWorking = false;
            Controller.OnBswCompleted(this);
        }

        public void OnPreviewSavePlayersCache()
        {
            IsSavingPlayers = true;
            SavingPlayersClock.Restart();
        }

        public void OnPlayersCacheSaved()
        {
            // The elapsed seconds are logged after stopping. Without a preceding preview call, the
            // value is whatever the clock last held, or zero if it never ran.
            if (SavingPlayersClock.IsRunning)
                SavingPlayersClock.Stop();

            IsSavingPlayers = false;
            Common.LogSessions.Main.WatchDouble("SavinglayersCacheParallelTime", SavingPlayersClock.Elapsed.TotalSeconds);

        }

        public void OnErrorInHand(ParseAndProcess.Hand hand)
        {
            ErrorsCount += 1;
        }
    }
}
