using System.Collections.Generic;
using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Poker
{
    /// <summary>
    /// A player: nickname in a room; as a players provider, just this player.
    /// </summary>
    [ProtoContract]
    public struct NicknameRoom : IPlayersProvider
    {
        [ProtoMember(1)]
        public string Nickname;
        [ProtoMember(2)]
        public Rooms Room;

        public IEnumerable<NicknameRoom> GetPlayers() => new[] { this };

        public override string ToString() => $"{Nickname} ({Room})";
    }

    public static class NicknameRoomExtensions
    {
        public static NicknameRoom ToNicknameRoom(this string nickname, Rooms room) =>
            new NicknameRoom { Nickname = nickname, Room = room };
    }
}
