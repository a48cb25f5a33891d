using ZenreVex.Live.Entities;

namespace ZenreVex.Live
{
    /// <summary>
    /// Writes a live hand state as the text of a hand history.
    /// </summary>
    public interface ILiveHhConverter
    {
        string Convert(HandStateLive state);
    }
}
