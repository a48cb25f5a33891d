using System.Collections.Generic;
using JalriVo;
using ProtoBuf;

namespace CalsaLia.PokerMasterCore.Packets
{
    public enum TEXAS_CMD
    {
        Cmd_SCGameRoomStateChange = 1,
        Cmd_SCLoginRes = 2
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
    /// The body of a Cmd_SCLoginRes packet, sent in clear: the key the user's bodies are encrypted
    /// with from then on.
    /// </summary>
    [ProtoContract]
    public class SCLoginRes
    {
        [ProtoMember(1)]
        public byte[] Key { get; set; }
    }

    public enum GameRoomState
    {
        None,
        HandStarted,
        PlayerActed,
        BoardDealt,
        HandEnded
    }

    /// <summary>
    /// The decrypted body of a Cmd_SCGameRoomStateChange packet: a table's state after one change,
    /// which State names. Amounts are in chips; an action's amount is the seat's total on the street.
    /// </summary>
    [ProtoContract]
    public class SCGameRoomStateChange
    {
        [ProtoMember(1)]
        public long RoomId { get; set; }

        [ProtoMember(2)]
        public string RoomName { get; set; }

        [ProtoMember(3)]
        public long GameNumber { get; set; }

        [ProtoMember(4)]
        public GameRoomState State { get; set; }

        /// <summary>
        /// When the change happened, in seconds since 1970 (UTC).
        /// </summary>
        [ProtoMember(5)]
        public long Time { get; set; }

        [ProtoMember(6)]
        public int SeatsCount { get; set; }

        [ProtoMember(7)]
        public bool IsOmaha { get; set; }

        [ProtoMember(8)]
        public double SmallBlind { get; set; }

        [ProtoMember(9)]
        public double BigBlind { get; set; }

        [ProtoMember(10)]
        public double Ante { get; set; }

        [ProtoMember(11)]
        public double Straddle { get; set; }

        [ProtoMember(12)]
        public int DealerSeat { get; set; }

        [ProtoMember(13)]
        public int SmallBlindSeat { get; set; }

        [ProtoMember(14)]
        public int BigBlindSeat { get; set; }

        [ProtoMember(15)]
        public int StraddleSeat { get; set; }

        [ProtoMember(16)]
        public List<GameRoomSeat> Seats { get; set; } = new List<GameRoomSeat>();

        /// <summary>
        /// The community cards dealt so far, e.g. "2c3d4h".
        /// </summary>
        [ProtoMember(17)]
        public string Board { get; set; }

        [ProtoMember(18)]
        public int ActionSeat { get; set; }

        [ProtoMember(19)]
        public ActionType Action { get; set; }

        [ProtoMember(20)]
        public double ActionAmount { get; set; }

        [ProtoMember(21)]
        public double Pot { get; set; }
    }

    /// <summary>
    /// A seat of the table, numbered from 1: its player, the stack the hand started with, the cards
    /// the user may see (his own, and those shown at the end) and, at the end, what it took from the pot,
    /// its uncalled bet included.
    /// </summary>
    [ProtoContract]
    public class GameRoomSeat
    {
        [ProtoMember(1)]
        public int Seat { get; set; }

        [ProtoMember(2)]
        public long Uuid { get; set; }

        [ProtoMember(3)]
        public string Nickname { get; set; }

        [ProtoMember(4)]
        public double Stack { get; set; }

        [ProtoMember(5)]
        public string Cards { get; set; }

        [ProtoMember(6)]
        public double Won { get; set; }
    }
}
