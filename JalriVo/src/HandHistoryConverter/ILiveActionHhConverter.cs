using System.Text;
using JalriVo.LiveActions;

namespace JalriVo.HandHistoryConverter {
    /// <summary>
    /// Writes a live hand as the text of a hand history.
    /// </summary>
    public interface ILiveActionHhConverter {
        StringBuilder Convert(LiveHandActions liveHandActions);
    }
}
