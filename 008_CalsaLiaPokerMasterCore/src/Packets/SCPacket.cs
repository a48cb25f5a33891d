using ProtoBuf;

namespace CalsaLia.PokerMasterCore.Packets
{
    public enum TEXAS_CMD
    {
        Cmd_SCGameRoomStateChange = 1
    }

    /// <summary>
    /// A server-to-client message: its command, the user it is for, and the body encrypted with
    /// that user's key.
    /// </summary>
    [ProtoContract]
    public class SCPacket
    {
        [ProtoMember(1)]
        public TEXAS_CMD ECmd { get; set; }

        [ProtoMember(2)]
        public long Uuid { get; set; }

        [ProtoMember(3)]
        public byte[] Body { get; set; }
    }

    /// <summary>
    /// The decrypted body of a Cmd_SCGameRoomStateChange packet.
    /// </summary>
    [ProtoContract]
    public class SCGameRoomStateChange
    {
    }
}
