namespace ZenreVex.Import
{
    /// <summary>
    /// Listens to a worker's start, stop and completion.
    /// </summary>
    public interface IWorkerObserver
    {
        void OnPreviewStarted();
        void OnStarted();
        void OnPreviewStopped();
        void OnStopped();
        void OnCompleted();
    }
}
