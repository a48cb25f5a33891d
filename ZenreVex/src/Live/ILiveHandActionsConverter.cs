using JalriVo.LiveActions;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Live
{
    /// <summary>
    /// Builds a hand from a live hand's actions.
    /// </summary>
    public interface ILiveHandActionsConverter
    {
        Hand Convert(LiveHandActions liveHandActions);
    }
}
