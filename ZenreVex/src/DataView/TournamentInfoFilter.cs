/*
 * Decides whether a tournament passes a user-set filter of buy-in, starting stack, bounty, room,
 * table size and field size, and whether the filter is neutral. ReportFilterHelper skips the Hits
 * check whenever HitsAllHands returns true, so keeping the two in step decides which tournament
 * hands get filtered.
 */
using System;
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    [ProtoBuf.ProtoContract]
    public class TournamentInfoFilter : IEquatable<TournamentInfoFilter>
    {
        [ProtoBuf.ProtoMember(1)] public Range BuyIn;
        [ProtoBuf.ProtoMember(2)] public Range InitialStacksizeInBb;
        /// <summary>
        /// When true, only bounty tournaments pass; false imposes nothing.
        /// </summary>
        [ProtoBuf.ProtoMember(3)] public bool HasBounty;
        /// <summary>
        /// Null means any room is accepted.
        /// </summary>
        [ProtoBuf.ProtoMember(4)] public Rooms? Room;
        [ProtoBuf.ProtoMember(5)] public Range TableSize;
        [ProtoBuf.ProtoMember(6)] public Range TotalPlayers;

        /// <summary>
        /// These defaults, with HasBounty false and Room null, are exactly what HitsAllHands treats
        /// as neutral.
        /// </summary>
        public TournamentInfoFilter()
        {
            BuyIn = Range.ZeroToInf;
            InitialStacksizeInBb = Range.ZeroToInf;
            TableSize = new Range(2, 10);
            TotalPlayers = Range.ZeroToInf;
        }

        //---------------------------------------------------------

        public bool HitsAllHands()
        {
            // Infinite or unset limits count as neutral. The table size is neutral when it
            // overlaps 2..10.
            return (BuyIn.Overlaps(Range.ZeroToInf) && InitialStacksizeInBb.Overlaps(Range.ZeroToInf) && HasBounty == false && Room == null) && TableSize.Overlaps(new Range(2, 10)) && TotalPlayers.Overlaps(Range.ZeroToInf);
        }

        /// <summary>
        /// Every criterion must pass. Table size and total players are always tested against the
        /// stored values, so a narrowed range rejects tournaments outside it.
        /// </summary>
        public bool Hits(TournamentInfo info)
        {
            // A missing buy-in or starting stack passes only when the range overlaps 0..infinity,
            // so an unknown value is not rejected by a neutral range.
            if ((info.BuyIn.HasValue ? BuyIn.Contains((double)info.BuyIn.Value) : BuyIn.Overlaps(Range.ZeroToInf))
                && (info.InitialStacksizeInBb.HasValue ? InitialStacksizeInBb.Contains(info.InitialStacksizeInBb.Value) : InitialStacksizeInBb.Overlaps(Range.ZeroToInf))
                && (!HasBounty || info.HasBounty)
                && (!Room.HasValue || info.Room == Room.Value)
                && TableSize.Contains(info.TableSize)
                && TotalPlayers.Contains(info.TotalPlayers))
                return true;
            return false;
        }

        public bool Equals(TournamentInfoFilter other)
        {
            // All six criteria are compared, matching the fields serialized above.
            if (InitialStacksizeInBb.Equals(other.InitialStacksizeInBb) && HasBounty == other.HasBounty && Room == other.Room && TableSize.Equals(other.TableSize) && BuyIn.Equals(other.BuyIn) && TotalPlayers.Equals(other.TotalPlayers))
                return true;

            return false;
        }
    }
}
