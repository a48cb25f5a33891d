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
        /// Equality and hash come from nickname and room only, so BaseStats never affects them.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is Player player && player.Nickname == Nickname && player.Room == Room;
        }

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
