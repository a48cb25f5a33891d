namespace Common
{
    /// <summary>
    /// Notified by DoubleClickHelper when its element is double-clicked.
    /// </summary>
    public interface IDoubleClickObserver
    {
        void OnDoubleClick();
    }
}
