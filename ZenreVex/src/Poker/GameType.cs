/*
 * Describes a poker game filter (variant, betting structure, cash or tournament, and ranges for
 * players in hand, table size and big-blind amount) and serializes it with protobuf-net through
 * the ProtoMember tags. Hits tests a single Hand against the filter. IsSubtypeOf tests whether
 * this filter is at least as narrow as another one, and Equals compares the two field by field.
 * Each ProtoMember number identifies a field in stored data, so existing numbers must stay
 * unchanged for that data to read back.
 */
using System;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess;
using ProtoBuf;

namespace ZenreVex.Poker
{
    [ProtoContract]
    public class GameType : IEquatable<GameType>
    {
        [ProtoMember(1, IsRequired = true)]
        public bool IsHoldem { get; set; }

        [ProtoMember(2, IsRequired = true)]
        public bool IsOmaha { get; set; }

        [ProtoMember(3, IsRequired = true)]
        public bool IsNoLimit { get; set; }

        [ProtoMember(4, IsRequired = true)]
        public bool IsPotLimit { get; set; }

        [ProtoMember(5, IsRequired = true)]
        public bool IsLimit { get; set; }

        [ProtoMember(6, IsRequired = true)]
        public bool IsCash { get; set; }

        [ProtoMember(7, IsRequired = true)]
        public bool IsTourney { get; set; }

        [ProtoMember(9, IsRequired = true)]
        public bool IsZoom { get; set; }

        [ProtoMember(10, IsRequired = true)]
        public bool IsCap { get; set; } = false;

        /// <summary>
        /// The default of 2 to 10 is the value IsSubtypeOf treats as no restriction, but Hits still
        /// checks the hand's player count against it.
        /// </summary>
        [ProtoMember(11, IsRequired = true)]
        public Range PlayersInHandRange { get; set; } = new Range(2, 10);

        /// <summary>
        /// Zero to positive infinity is the unrestricted default that IsSubtypeOf skips through
        /// IsZeroToInf.
        /// </summary>
        [ProtoMember(12, IsRequired = true)]
        public Range BBAmountRange { get; set; } = new Range(0, double.PositiveInfinity);

        /// <summary>
        /// Special property for best performance
        /// </summary>
        [ProtoMember(13, IsRequired = true)]
        public bool IsNoLimitOrPotLimit { get; set; }

        /// <summary>
        /// Maximal table size
        /// </summary>
        [ProtoMember(14, IsRequired = true)]
        public Range TableSizeRange { get; set; } = new Range(2, 10);

        /// <summary>
        /// This is a public field rather than a property, and protobuf-net serializes it under tag
        /// 15 all the same. When it is set, Hits requires hand.HasStraddle.
        /// </summary>
        [ProtoMember(15, IsRequired = true)]
        public bool HasStraddlePoster;

        /// <summary>
        /// Builds a new instance on each access, so changing one result does not affect the next.
        /// The listed flags are false by default anyway, and the ranges keep their defaults.
        /// </summary>
        public static GameType Empty => new GameType()
        {
            IsHoldem = false,
            IsCash = false,
            IsNoLimitOrPotLimit = false
        };

        public bool Equals(GameType other)
        {
            return IsCash == other.IsCash && 
                IsTourney == other.IsTourney &&
                PlayersInHandRange.Equals(other.PlayersInHandRange) &&
                TableSizeRange.Equals(other.TableSizeRange) && 
                IsHoldem == other.IsHoldem && 
                IsOmaha == other.IsOmaha && 
                IsNoLimit == other.IsNoLimit && 
                IsLimit == other.IsLimit && 
                IsZoom == other.IsZoom && 
                BBAmountRange.Equals(other.BBAmountRange) &&
                IsPotLimit == other.IsPotLimit && 
                IsCap == other.IsCap && 
                HasStraddlePoster == other.HasStraddlePoster;
        }

        /// <summary>
        /// Check to the GameType is included into other table type
        /// Example : "Zoom+NLHE.IsCash" is included into "Cash+NLHE"
        /// "Cash+NLHE" doesn't included to "Zoom+NLHE.IsCash"
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool IsSubtypeOf(GameType other)
        {
            // Here other is the broader filter. A range on other that is still at its default
            // constrains nothing; otherwise other's range must contain this one.
            if (!other.TableSizeRange.IsFrom2To10 && !other.TableSizeRange.Contains(TableSizeRange))
                return false;

            if (!other.BBAmountRange.IsZeroToInf && !other.BBAmountRange.Contains(BBAmountRange))
                return false;

            // Every flag set on other must also be set on this, while flags set only on this just
            // make it narrower. Example: this Cash+NoLimit+Zoom against other Cash+NoLimit gives
            // true, and swapping them fails on IsZoom. other's IsNoLimitOrPotLimit is satisfied
            // when this has either IsNoLimitOrPotLimit or IsNoLimit.
            if (other.IsZoom && !IsZoom ||
                other.IsNoLimitOrPotLimit && !IsNoLimitOrPotLimit && !IsNoLimit ||
                other.IsNoLimit && !IsNoLimit ||
                other.IsLimit && !IsLimit ||
                other.IsCash && !IsCash ||
                other.IsTourney && !IsTourney ||
                other.IsCap && !IsCap ||
                other.IsHoldem && !IsHoldem ||
                other.IsOmaha && !IsOmaha ||
                other.IsPotLimit && !IsPotLimit)
            {
                return false;
            }

            // The straddle requirement follows the same rule: it is needed here only if other asks
            // for it.
            if (other.HasStraddlePoster && !HasStraddlePoster)
                return false;

            //ranges
            if (!other.PlayersInHandRange.IsFrom2To10 && !other.PlayersInHandRange.Contains(PlayersInHandRange))
                return false;

            // Reached only when this meets every flag and every non-default range of other.
            return true;
        }

        /// <summary>
        /// Check to the hand can be used in the GameType
        /// </summary>
        public bool Hits(Hand hand)
        {
            //required :)
            if (IsTourney && !hand.IsTourney ||
                IsCash && hand.IsTourney ||
                !PlayersInHandRange.Contains(hand.Players.Count) ||
                !TableSizeRange.Contains(hand.TableSize))
            {
                // Cash and tournament are both judged from hand.IsTourney alone. Unlike in
                // IsSubtypeOf, the player and table-size ranges are always applied, even at their
                // defaults.
                return false;
            }

            //cap logic
            if (IsCap && !hand.IsCap)
                return false;

            //zoom logic
            if (IsZoom && !hand.IsZoom)
                return false;

            //limit checks
            if (IsNoLimit && (hand.IsLimit || hand.IsPotLimit))
                return false;

            // A pot-limit filter accepts only pot-limit hands. The no-limit check above rejects
            // limit and pot-limit hands but lets every other hand through.
            if (IsPotLimit)
            {
                if (!hand.IsPotLimit)
                    return false;
            }

            // IsHoldem only rejects Omaha hands, so a hand flagged as neither still passes.
            // IsOmaha below instead requires the Omaha flag.
            if (IsLimit && !hand.IsLimit || 
                IsHoldem && hand.IsOmaha)
            {
                return false;
            }

            if (IsOmaha)
            {
                if (!hand.IsOmaha)
                    return false;
            }

            //bb checks
            if (HasStraddlePoster && !hand.HasStraddle ||
                !BBAmountRange.Contains(hand.BBAmount))
            {
                // A straddle is required only when the filter asks for one. BBAmountRange is
                // applied even at its zero-to-infinity default.
                return false;
            }

            //main check
            if (IsNoLimitOrPotLimit)
            {
                // Under the combined no-limit/pot-limit filter, pot-limit hands pass and limit
                // hands fail. Any other hand passes only if it is not capped. Example: a capped
                // no-limit hand is rejected here even when the filter's IsCap is set.
                if (hand.IsPotLimit)
                    return true;
                if (hand.IsLimit)
                    return false;
                return !hand.IsCap;
            }

            // Without the combined flag, a hand that reaches this point has passed every check the
            // filter requested.
            return true;
        }
    }
}
