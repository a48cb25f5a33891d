namespace ZenreVex.Import
{
    /// <summary>
    /// Listens to an enumeration worker, item by item.
    /// </summary>
    public interface IEnumerationWorkerObserver<in T> : IWorkerObserver
    {
        void OnItemHandled(T item);
    }
}
