using ZenreVex.Poker;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// Receives the replayer's step commands within a single hand.
    /// </summary>
    public interface IReplayerHandNavigationObserver
    {
        void OnNextAction();

        void OnPreviousAction();

        /// <summary>
        /// Jumps straight to the given street.
        /// </summary>
        void OnSwitchStreet(Streets street);

        void OnReset();

        void OnSkipToEnd();
    }

    /// <summary>
    /// Exposes navigation state; StateUpdated is raised when any of these values may have changed.
    /// </summary>
    public interface IReplayerHandNavigationStateProvider
    {
        Streets CurrentStreet { get; }

        Streets LastStreet { get; }

        bool IsNextActionAvailable { get; }

        bool IsPreviousActionAvailable { get; }

        event System.Action StateUpdated;
    }

    /// <summary>
    /// Receives commands moving between hands in a list.
    /// </summary>
    public interface IReplayerHandListNavigationObserver
    {
        void OnPreviousHand();

        void OnNextHand();
    }

    public interface IReplayerHandListNavigationStateProvider
    {
        bool IsNextHandAvailable { get; }

        bool IsPreviousHandAvailable { get; }
    }

    /// <summary>
    /// Service for opening hh in the replayer
    /// </summary>
    public interface IShowHandHistoryService
    {
        /// <summary>
        /// Opens hand history in the replayer window
        /// </summary>
        /// <param name="hh">hand history to show</param>
        /// <param name="topMost">Is window always on top of all other</param>
        void ShowHandHistory(string hh, bool topMost = false);
    }
}
