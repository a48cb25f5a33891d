using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    /// <summary>
    /// Tells regular players from fish.
    /// </summary>
    public interface IRegHelper
    {
        bool IsReg(string nickname, Rooms room, GameTypeOption gameTypeOption);
    }
}
