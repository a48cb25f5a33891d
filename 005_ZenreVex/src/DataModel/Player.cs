using System.Runtime.CompilerServices;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    public class Player
    {
        public Rooms Room;
        public string Nickname;
        public BaseStats BaseStats;

        /// <summary>
        /// Built fresh on every read.
        /// </summary>
        public NicknameRoom NicknameRoom => Nickname.ToNicknameRoom(Room);

        /// <summary>
        /// Hash comes from nickname and room only, so BaseStats never affects it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetHashCode()
        {
            return new NicknameRoom
            {
                Nickname = Nickname,
                Room = Room
            }.GetHashCode();
        }
    }
}
