using System;
using System.Diagnostics;
using System.Threading;
using ZenreVex.Common;

namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// Counts a report build's progress (players processed, found and loaded, hands processed) and shows it as a progress provider.
    /// </summary>
    public class RangeReportBuildObserver : IRangeReportBuildObserver, IProgressProvider
    {
        private readonly int playersCount;
        private readonly Stopwatch stopwatch = new Stopwatch();
        /// <summary>
        /// Finding and loading counters use Interlocked so concurrent callbacks are not lost.
        /// </summary>
        private int playersProcessedWhileFinding, foundPlayers, loadedPlayers, handsProcessed, handsToProcess;
        private bool isLoading, isCalculating, isSaving;

        public RangeReportBuildObserver(int playersCount)
        {
            this.playersCount = playersCount;
        }

        public event Action Started;
        public event Action Completed;

        public int PlayersProcessedWhileFinding => playersProcessedWhileFinding;
        public int FoundPlayers => foundPlayers;
        public int LoadedPlayers => loadedPlayers;

        public int HandsToProcess { set => handsToProcess = value; }
        public int HandsProcessed
        {
            get => handsProcessed;
            set => handsProcessed = value;
        }

        public TimeSpan ElapsedTime => stopwatch.Elapsed;

        /// <summary>
        /// Phase is chosen by priority: calculating, then loading, otherwise finding.
        /// </summary>
        public string ProgressDetails => isCalculating
            ? $"{HandsProcessed}/{handsToProcess} {Properties.RangeResearch.HandsProcessed}"
            : isLoading ? $"{LoadedPlayers}/{FoundPlayers} {Properties.RangeResearch.PlayersLoaded}" : $"{FoundPlayers}/{PlayersProcessedWhileFinding} {Properties.RangeResearch.PlayersFound}";

        public string CurrentOperationDescription => ProgressDetails;

        /// <summary>
        /// Finding is measured against the constructor's player count, loading against players
        /// found, calculating against hands to process.
        /// </summary>
        public double ProgressPercents => isCalculating
            ? Percents(HandsProcessed, handsToProcess)
            : isLoading ? Percents(LoadedPlayers, FoundPlayers) : Percents(PlayersProcessedWhileFinding, playersCount);

        /// <summary>
        /// While saving, no percentage is meaningful.
        /// </summary>
        public bool PerformingProgresslessOperation => isSaving;

        /// <summary>
        /// Clamped to 100, and a zero total gives 0 instead of dividing. For example, 250 of 1000
        /// gives 25; 1500 of 1000 gives 100.
        /// </summary>
        private static double Percents(int done, int total) => total > 0 ? Math.Min(100, done * 100.0 / total) : 0;

        public void OnFindingPlayersStarted()
        {
            // Restarted here and stopped when saving completes, so ElapsedTime spans the whole
            // build.
            stopwatch.Restart();
            Started?.Invoke();
        }

        public void OnFindingPlayersCompleted()
        {
        }

        public void OnFindingPlayerProcessed() => Interlocked.Increment(ref playersProcessedWhileFinding);

        public void OnPlayerFound() => Interlocked.Increment(ref foundPlayers);

        public void OnSavingStarted() => isSaving = true;

        public void OnSavingCompleted()
        {
            isSaving = false;
            stopwatch.Stop();
            Completed?.Invoke();
        }

        public void OnLoadingDataStarted() => isLoading = true;

        public void OnPlayersDataLoaded() => Interlocked.Increment(ref loadedPlayers);

        public void OnLoadingDataCompleted() => isLoading = false;

        public void OnCalculatingStatsStarted() => isCalculating = true;

        public void OnCalculatingStatsCompleted() => isCalculating = false;

        public void OnStatCaseOppsFound(int cases, int opps)
        {
        }
    }
}
