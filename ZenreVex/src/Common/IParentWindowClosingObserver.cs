namespace ZenreVex.Common
{
    /// <summary>
    /// Notified when the window that shows it is closing.
    /// </summary>
    public interface IParentWindowClosingObserver
    {
        void OnParentWindowClosing();
    }
}
