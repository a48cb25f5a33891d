using ZenreVex.Poker;

namespace ZenreVex.Model
{
    /// <summary>
    /// The colour marker set on a player.
    /// </summary>
    public class PlayerColorMarker
    {
        public NicknameRoom Player;
        public ColorMarker ColorMarker;
    }
}
