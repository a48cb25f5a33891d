using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The action part of a hand report filter: the player's action rows per street, the preflop
    /// action faced, the all-in and last streets and the players on the flop. An empty list or a
    /// null value leaves its condition off. A row matches the hand's row exactly when the street's
    /// "last action on street" flag is set, else as its beginning (C matches C, CF, CR...).
    /// </summary>
    [ProtoBuf.ProtoContract]
    public class ReportHandDataActionFilter : IEquatable<ReportHandDataActionFilter>
    {
        /// <summary>
        /// These ProtoMember numbers are the stored tags. Renumbering them stops saved filters from
        /// reading back into the same fields.
        /// </summary>
        [ProtoBuf.ProtoMember(1)] public List<PreflopActionRows> PreflopActionRows = new List<PreflopActionRows>();
        [ProtoBuf.ProtoMember(2)] public List<PostflopActionRows> FlopActionRows = new List<PostflopActionRows>();
        [ProtoBuf.ProtoMember(3)] public List<PostflopActionRows> TurnActionRows = new List<PostflopActionRows>();
        [ProtoBuf.ProtoMember(4)] public List<PostflopActionRows> RiverActionRows = new List<PostflopActionRows>();
        [ProtoBuf.ProtoMember(5)] public List<PreflopActionFacing> PreflopActionFacing = new List<PreflopActionFacing>();
        [ProtoBuf.ProtoMember(6)] public Streets? AllInStreet;
        [ProtoBuf.ProtoMember(7)] public Streets? LastStreet;
        [ProtoBuf.ProtoMember(8)] public PlayersCountOnFlop? PlayersCountOnFlop;
        [ProtoBuf.ProtoMember(9)] public bool IsLastPlayersActionOnStreetPreflop;
        [ProtoBuf.ProtoMember(10)] public bool IsLastPlayersActionOnStreetFlop;
        [ProtoBuf.ProtoMember(11)] public bool IsLastPlayersActionOnStreetTurn;
        [ProtoBuf.ProtoMember(12)] public bool IsLastPlayersActionOnStreetRiver;

        /// <summary>
        /// Every condition must hold. An empty list or a null value passes any hand, so a filter
        /// with nothing set matches every hand.
        /// </summary>
        public bool Hits(ReportHandData data)
        {
            return HitsRows(PreflopActionRows, data.PreflopActionRow, IsLastPlayersActionOnStreetPreflop)
                && HitsRows(FlopActionRows, data.FlopActionRow, IsLastPlayersActionOnStreetFlop)
                && HitsRows(TurnActionRows, data.TurnActionRow, IsLastPlayersActionOnStreetTurn)
                && HitsRows(RiverActionRows, data.RiverActionRow, IsLastPlayersActionOnStreetRiver)
                && (PreflopActionFacing.Count == 0 || PreflopActionFacing.Contains(data.PreflopActionFacing))
                && (AllInStreet == null || data.AllInStreet == AllInStreet)
                && (LastStreet == null || data.LastStreet == LastStreet)
                && (PlayersCountOnFlop == null || data.PlayersCountOnFlop == PlayersCountOnFlop);
        }

        /// <summary>
        /// Matching goes by enum member names. With isLastAction false, a filter row C hits a hand
        /// row CR because "CR" starts with "C". The default value of T never hits a prefix match.
        /// With isLastAction true, only the identical value hits. Renaming enum members changes
        /// which rows match.
        /// </summary>
        private static bool HitsRows<T>(List<T> rows, T row, bool isLastAction) where T : Enum
        {
            var stamp = row.ToString();
            return rows.Count == 0 || rows.Any(x => isLastAction ? Equals(x, row) : !Equals(row, default(T)) && stamp.StartsWith(x.ToString()));
        }

        /// <summary>
        /// The IsLastPlayersActionOnStreet flags are left out because they only change how rows
        /// match, not whether a condition is on.
        /// </summary>
        public bool HitsAllHands()
        {
            return PreflopActionRows.Count == 0 && FlopActionRows.Count == 0 && TurnActionRows.Count == 0 && RiverActionRows.Count == 0
                && PreflopActionFacing.Count == 0 && AllInStreet == null && LastStreet == null && PlayersCountOnFlop == null;
        }

        /// <summary>
        /// The lists are compared in order, so the same rows in a different order are not equal.
        /// </summary>
        public bool Equals(ReportHandDataActionFilter other)
        {
            return other != null && PreflopActionRows.SequenceEqual(other.PreflopActionRows) && FlopActionRows.SequenceEqual(other.FlopActionRows)
                && TurnActionRows.SequenceEqual(other.TurnActionRows) && RiverActionRows.SequenceEqual(other.RiverActionRows)
                && PreflopActionFacing.SequenceEqual(other.PreflopActionFacing) && AllInStreet == other.AllInStreet && LastStreet == other.LastStreet
                && PlayersCountOnFlop == other.PlayersCountOnFlop
                && IsLastPlayersActionOnStreetPreflop == other.IsLastPlayersActionOnStreetPreflop && IsLastPlayersActionOnStreetFlop == other.IsLastPlayersActionOnStreetFlop
                && IsLastPlayersActionOnStreetTurn == other.IsLastPlayersActionOnStreetTurn && IsLastPlayersActionOnStreetRiver == other.IsLastPlayersActionOnStreetRiver;
        }
    }
}
