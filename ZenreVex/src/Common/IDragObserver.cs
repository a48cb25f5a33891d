namespace ZenreVex.Common
{
    /// <summary>
    /// Follows a drag of an element: its start, each move and its end.
    /// </summary>
    public interface IDragObserver
    {
        void OnDragStarted();
        void OnDragDelta();
        void OnDragCompleted();
    }
}
