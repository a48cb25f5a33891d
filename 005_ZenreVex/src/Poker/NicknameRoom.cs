using ProtoBuf;

namespace ZenreVex.Poker
{
    /// <summary>
    /// A player: nickname in a room.
    /// </summary>
    [ProtoContract]
    public struct NicknameRoom
    {
        [ProtoMember(1)]
        public string Nickname;
        [ProtoMember(2)]
        public Rooms Room;

        public override string ToString() => $"{Nickname} ({Room})";
    }

    public static class NicknameRoomExtensions
    {
        public static NicknameRoom ToNicknameRoom(this string nickname, Rooms room) =>
            new NicknameRoom { Nickname = nickname, Room = room };
    }
}
