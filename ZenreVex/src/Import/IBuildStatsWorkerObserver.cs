using ZenreVex.ParseAndProcess;

namespace ZenreVex.Import
{
    /// <summary>
    /// Listens to a build-stats worker: hands built, failed hands and the players cache saves.
    /// </summary>
    public interface IBuildStatsWorkerObserver : IEnumerationWorkerObserver<Hand>
    {
        void OnPreviewSavePlayersCache();
        void OnPlayersCacheSaved();
        void OnErrorInHand(Hand hand);
    }
}
