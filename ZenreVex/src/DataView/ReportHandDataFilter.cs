/*
 * Holds a protobuf-serialized set of criteria and decides whether one hand record passes them.
 * Hits runs the checks in a fixed chain: fish distance, preflop range, action filter and
 * positions, room, fish count, blind amount, flags, showdown, fish VPIP, game structure, player
 * and seat counts, stack depth, and last the hour window. Any failing check rejects the hand.
 * HitsAllHands reports whether every criterion sits at its unrestricted setting, so callers can
 * skip filtering. Equals compares the criteria field by field. The constructor widens every range
 * to its broadest default.
 */
using System;
using System.Linq;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Poker;
using ZenreVex.Poker.Entities;

namespace ZenreVex.DataView
{
    [ProtoBuf.ProtoContract]
    public class ReportHandDataFilter : IEquatable<ReportHandDataFilter>
    {
        [ProtoBuf.ProtoMember(1)] public Rooms? Room;
        [ProtoBuf.ProtoMember(2)] public Range FishCount;
        [ProtoBuf.ProtoMember(3)] public Range BbAmount;
        [ProtoBuf.ProtoMember(4)] public bool IsZoom;
        [ProtoBuf.ProtoMember(5)] public bool IsCap;
        [ProtoBuf.ProtoMember(6)] public bool IsLimit;
        [ProtoBuf.ProtoMember(7)] public bool IsPotLimit;
        [ProtoBuf.ProtoMember(8)] public Range PlayersInHand;
        [ProtoBuf.ProtoMember(9)] public Range TableSize;
        [ProtoBuf.ProtoMember(10)] public Range InitialStacksize;
        [ProtoBuf.ProtoMember(11)] public bool? WentToShowdown;
        [ProtoBuf.ProtoMember(12)] public int? DistanceToFish;
        [ProtoBuf.ProtoMember(13)] public Range MaxFishVpip;
        [ProtoBuf.ProtoMember(14)] public bool IsNoLimit;
        [ProtoBuf.ProtoMember(15)] public bool IsHoldem;
        [ProtoBuf.ProtoMember(16)] public bool IsOmaha;
        [ProtoBuf.ProtoMember(17)] public Range CurrentSessionLengthMinutes; // how much time player spent at the tables before this hand was played
        [ProtoBuf.ProtoMember(18)] public PreflopRangeHoldem PreflopRange;
        [ProtoBuf.ProtoMember(19)] public bool WonHand;
        [ProtoBuf.ProtoMember(20)] public bool SomeonePostedBlindsOutOfQueue;
        [ProtoBuf.ProtoMember(21)] public ReportHandDataActionFilter ActionFilter; // filter by actions
        [ProtoBuf.ProtoMember(22)] public Positions PlayerPositions;
        [ProtoBuf.ProtoMember(23)] public Positions PositionsOfFirstRaiser;
        [ProtoBuf.ProtoMember(24)] public bool IsInPositionFlop;
        [ProtoBuf.ProtoMember(25)] public bool IsOutOfPositionFlop;
        [ProtoBuf.ProtoMember(26)] public bool IsRegularTable;
        [ProtoBuf.ProtoMember(27)] public int DatePlayedHourLeft;
        /// <summary>
        /// IsRequired makes protobuf write the right hour even when it is zero; the left hour is
        /// written only when non-zero.
        /// </summary>
        [ProtoBuf.ProtoMember(28, IsRequired = true)] public int DatePlayedHourRight; // hour ranges

        /// <summary>
        /// Ranges start unrestricted: zero to infinity, 2–10 players and seats, and VPIP 0–100.
        /// Boolean flags start false, meaning no requirement, and nullable fields start null,
        /// meaning no preference. HitsAllHands compares against a fresh instance built here, so
        /// changing a default also changes what counts as unrestricted.
        /// </summary>
        public ReportHandDataFilter()
        {
            FishCount = Range.ZeroToInf;
            BbAmount = Range.ZeroToInf;
            PlayersInHand = new Range(2, 10);
            TableSize = new Range(2, 10);
            InitialStacksize = Range.ZeroToInf;
            MaxFishVpip = Range.ZeroTo100;
            CurrentSessionLengthMinutes = Range.ZeroToInf;
            ActionFilter = new ReportHandDataActionFilter();
        }

        //---------------------------------------------------------

        // default properties
        public static ReportHandDataFilter Default = new ReportHandDataFilter { };

        //---------------------------------------------------------

        public bool Hits(ReportHandData data)
        {
            // Hits never tests CurrentSessionLengthMinutes, WonHand or
            // SomeonePostedBlindsOutOfQueue; ReportFilterHelper tests session length separately.
            // When a preflop range is set, a hand with unknown hole cards fails.
            if (!DistanceToFish.HasValue || IsPositionMatchingWithSettings(data.Position, data.FishPositions, data.InitialPlayersCount, data.FishCount, data.HasStraddle))
            {
                if (PreflopRange == null || (data.HoleCardsCellNmb.HasValue && PreflopRange.Range[data.HoleCardsCellNmb.Value]))
                {
                    // An empty position mask accepts any position. A first-raiser filter rejects
                    // hands that had no raiser.
                    if (ActionFilter.Hits(data) && (PlayerPositions == Positions.Empty || PositionExtensions.Intersect(PlayerPositions, data.Position)) && (PositionsOfFirstRaiser == Positions.Empty || (data.PositionOfFirstRaiser.HasValue && PositionExtensions.Intersect(PositionsOfFirstRaiser, data.PositionOfFirstRaiser.Value))) && (!IsInPositionFlop || data.IsInPositionFlop) && (!IsOutOfPositionFlop || data.IsOutOfPositionFlop))
                    {
                        Rooms? room = Room;
                        if (!room.HasValue || data.Room == Room.Value)
                        {
                            if (FishCount.Contains(data.FishCount))
                            {
                                // The blind range is compared with the dollar-or-chip amount,
                                // whereas stack depth below uses BBAmount.
                                if (BbAmount.Contains(data.BbAmountInDollarsOrChips) && (!IsZoom || data.IsZoom))
                                {
                                    if (!IsCap || data.IsCap)
                                    {
                                        // A set WentToShowdown must equal the hand's showdown
                                        // flag, so false keeps only hands that did not reach
                                        // showdown.
                                        if (WentToShowdown.HasValue && data.WentToSd != WentToShowdown.Value)
                                        {
                                            return false;
                                        }
                                        // The fish VPIP test is skipped while MaxFishVpip overlaps
                                        // 0–100 as Range.Overlaps defines it. Otherwise a hand
                                        // with no fish fails outright, and a hand with fish passes
                                        // only if its highest fish VPIP lies inside the range.
                                        if (!MaxFishVpip.Overlaps(Range.ZeroTo100) && (data.FishCount <= 0 || !MaxFishVpip.Contains(data.MaxFishVpip)))
                                        {
                                            return false;
                                        }
                                        // IsHoldem only excludes Omaha, so every hand not flagged
                                        // Omaha counts as Hold'em. Stack depth is the initial
                                        // stack over the big blind in doubles, so 5000 / 50 gives
                                        // 100 blinds; a zero BBAmount yields infinity or NaN.
                                        if ((!IsRegularTable || data.IsRegularTable) && (!IsLimit || data.IsLimit) && ((!IsPotLimit || data.IsPotLimit) && ((!IsNoLimit || (!data.IsLimit && !data.IsPotLimit)) && ((!IsHoldem || !data.IsOmaha) && ((!IsOmaha || data.IsOmaha) && (PlayersInHand.Contains(data.InitialPlayersCount) && (TableSize.Contains(data.TableSize) && InitialStacksize.Contains((double)data.InitialStackSize / (double)data.BBAmount))))))))
                                        {
                                            return HitsDatePlayedHour(data.Date);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        public bool HitsDatePlayedHour(DateTime datePlayed)
        {
            // Both hours at zero means no hour filter, so a window of just hour 0 cannot be
            // expressed.
            if (DatePlayedHourLeft == 0 && DatePlayedHourRight == 0)
            {
                return true;
            }
            // The window is inclusive at both ends, so 9 to 17 accepts hours 9 through 17.
            if (DatePlayedHourLeft <= DatePlayedHourRight)
            {
                return DatePlayedHourLeft <= datePlayed.Hour && datePlayed.Hour <= DatePlayedHourRight;
            }

            // A left hour above the right wraps past midnight, so 22 to 3 accepts 22, 23, 0, 1, 2
            // and 3.
            return datePlayed.Hour >= DatePlayedHourLeft || datePlayed.Hour <= DatePlayedHourRight;
        }

        public bool HitsAllHands()
        {
            // Ranges must overlap this fresh default instance, flags must be off and nullables
            // unset. A null or empty preflop range counts as unrestricted.
            var defaultFilter = new ReportHandDataFilter();
            return ActionFilter.HitsAllHands() && !IsInPositionFlop && !IsOutOfPositionFlop
                && !Room.HasValue && PositionsOfFirstRaiser == Positions.Empty && PlayerPositions == Positions.Empty
                && FishCount.Overlaps(defaultFilter.FishCount) && BbAmount.Overlaps(defaultFilter.BbAmount)
                && PlayersInHand.Overlaps(defaultFilter.PlayersInHand) && TableSize.Overlaps(defaultFilter.TableSize)
                && InitialStacksize.Overlaps(defaultFilter.InitialStacksize) && !DistanceToFish.HasValue
                && MaxFishVpip.Overlaps(defaultFilter.MaxFishVpip)
                && !WentToShowdown.HasValue && !IsCap && !IsLimit && !IsZoom && !IsRegularTable
                && !IsPotLimit && !IsNoLimit && !IsHoldem && !IsOmaha
                && CurrentSessionLengthMinutes.Overlaps(defaultFilter.CurrentSessionLengthMinutes)
                && (PreflopRange == null || PreflopRange.IsEmpty)
                && DatePlayedHourRight == 0 && DatePlayedHourLeft == 0;
        }

        private bool IsPositionMatchingWithSettings(Positions playerPosition, Positions fishPositions, int playersCount, int fishCount, bool hasStraddle)
        {
            // Distance matching needs exactly one fish with a known seat; otherwise the hand
            // fails.
            if (fishPositions == Positions.Empty)
                return false;

            if (fishCount != 1)
                return false;

            // The offset may reach half the starting player count in either direction by integer
            // division. Six players allow -3 to 3, and five players allow -2 to 2. The shifted
            // seat must share a bit with the fish mask.
            if (Math.Abs(DistanceToFish.Value) <= playersCount / 2)
            {
                return (fishPositions & PositionExtensions.GetPositionShifted(playerPosition, DistanceToFish.Value, playersCount, hasStraddle)) > 0;
            }

            return false;
        }

        public bool Equals(ReportHandDataFilter other)
        {
            // WonHand and SomeonePostedBlindsOutOfQueue are not compared. The DistanceToFish
            // clause amounts to plain nullable inequality, and PreflopRange uses the static
            // object.Equals, which accepts null on either side.
            if (!ActionFilter.Equals(other.ActionFilter) || 
                Room != other.Room || 
                IsInPositionFlop != other.IsInPositionFlop || 
                IsOutOfPositionFlop != other.IsOutOfPositionFlop || 
                PositionsOfFirstRaiser != other.PositionsOfFirstRaiser || 
                PlayerPositions != other.PlayerPositions || 
                !FishCount.Equals(other.FishCount) || 
                !BbAmount.Equals(other.BbAmount) || 
                IsZoom != other.IsZoom || 
                IsCap != other.IsCap || 
                !InitialStacksize.Equals(other.InitialStacksize) || 
                WentToShowdown != other.WentToShowdown || 
                (DistanceToFish != other.DistanceToFish && (DistanceToFish == null != (other.DistanceToFish == null) || DistanceToFish != other.DistanceToFish)) || 
                !MaxFishVpip.Equals(other.MaxFishVpip) || 
                IsNoLimit != other.IsNoLimit || 
                IsHoldem != other.IsHoldem || 
                IsOmaha != other.IsOmaha || 
                !CurrentSessionLengthMinutes.Equals(other.CurrentSessionLengthMinutes) || 
                !Equals(PreflopRange, other.PreflopRange) || 
                IsRegularTable != other.IsRegularTable || 
                IsLimit != other.IsLimit || 
                IsPotLimit != other.IsPotLimit || 
                !PlayersInHand.Equals(other.PlayersInHand) || 
                !TableSize.Equals(other.TableSize) || 
                DatePlayedHourLeft != other.DatePlayedHourLeft || 
                DatePlayedHourRight != other.DatePlayedHourRight)
                return false;

            return true;
        }
    }
}
