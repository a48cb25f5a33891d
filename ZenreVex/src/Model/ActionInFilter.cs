/*
 * Holds one action condition of a filter: the action type, whether it is the player's or a
 * villain's, the allowed positions, a player id, numeric parameters and stat ranges. protobuf-net
 * stores it, and it can be turned into WPF text runs for display. Positions are kept in two
 * serialized fields that the Positions property reconciles, so data that only carries field 4
 * still reads back. Overlaps compares two conditions by type, side, positions and player id, then
 * by the parameter views that PrepareToOverlapCheking builds, so that method must run on both
 * objects first.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using Common;
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.Poker;
using System.Windows.Documents;
using System.Runtime.CompilerServices;

namespace ZenreVex.Model
{
    [ProtoContract]
    public class ActionInFilter
    {
        /// <summary>
        /// Every position flag except Straddle; when a stored legacy value equals this, the
        /// Positions getter widens it to AllPositions.
        /// </summary>
        private const Positions AllPositionsWithoutStraddle = Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB;
        /// <summary>
        /// The unrestricted value: the setter stores it as null, and the description omits the
        /// position line when Positions equals it.
        /// </summary>
        internal const Positions AllPositions = Positions.Straddle | AllPositionsWithoutStraddle;

        /// <summary>
        /// ProtoMember numbers are the wire tags of stored filters; changing or reusing one makes
        /// existing data deserialize into the wrong member.
        /// </summary>
        [ProtoMember(1)]
        public ActionTypes Type;
        [ProtoMember(2)]
        public Dictionary<ActionParameters, double> Pars = new Dictionary<ActionParameters, double>();
        [ProtoMember(3)]
        public bool IsPlayersAction;
        /// <summary>
        /// IsRequired makes protobuf-net write this field even when it is 0, as the setter leaves
        /// it, so reading back yields 0 and not the AllPositions initializer.
        /// </summary>
        [ProtoMember(4, IsRequired = true)]
        public Positions PositionsDeprecated = AllPositions;
        [ProtoMember(5)]
        public List<FilterStatRange> StatRanges = new List<FilterStatRange>();
        [ProtoMember(6)]
        public bool IsStatRangesAppliedToLeftVillains;
        /// <summary>
        /// 0 means no player restriction; a nonzero id adds a description line and must equal the
        /// other filter's id in Overlaps.
        /// </summary>
        [ProtoMember(7)]
        public int PlayerId;
        /// <summary>
        /// Null means no value was set through the property, or AllPositions was set; the getter
        /// then falls back on PositionsDeprecated.
        /// </summary>
        [ProtoMember(8)]
        public Positions? PositionsUpdated;

        /// <summary>
        /// ProtoIgnore keeps this computed view out of serialization; the two position fields hold
        /// the state.
        /// </summary>
        [ProtoIgnore]
        public Positions Positions
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Example: Updated null with Deprecated UTG|BTN gives UTG|BTN; Updated null with
                // Deprecated 0 or AllPositionsWithoutStraddle gives AllPositions; Updated BTN
                // gives BTN whatever Deprecated holds.
                var p = PositionsUpdated;
                if (p == null)
                {
                    // A value lacking only Straddle is widened to include it, and 0, which the
                    // setter leaves behind, also reads as unrestricted.
                    if (PositionsDeprecated == AllPositionsWithoutStraddle || PositionsDeprecated == 0)
                    {
                        return AllPositions;
                    }

                    return PositionsDeprecated;
                }

                return p.Value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Zeroing the legacy field leaves PositionsUpdated as the only source; storing
                // AllPositions as null means that setting AllPositions ends with null and 0, which
                // the getter maps back to AllPositions and IsDefault counts as default.
                PositionsDeprecated = 0;
                PositionsUpdated = value == AllPositions ? (Positions?)null : value;
            }
        }

        /// <summary>
        /// Leaves every field at its initializer: empty Pars and StatRanges, positions
        /// unrestricted, Type at the enum's zero value, PlayerId 0.
        /// </summary>
        public ActionInFilter()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ActionInFilter(ActionTypes type, bool isPlayersAction, Dictionary<ActionParameters, double> pars = null)
        {
            Type = type;
            IsPlayersAction = isPlayersAction;
            // A null argument keeps the fresh empty dictionary; a given dictionary is stored by
            // reference, so later SetPar and RemovePar calls also change the caller's dictionary.
            if (pars != null)
            {
                Pars = pars;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ActionInFilterBuilder Build()
        {
            return new ActionInFilterBuilder();
        }

        /// <summary>
        /// Inverse view of the single stored flag IsPlayersAction: setting true here stores false
        /// there.
        /// </summary>
        public bool IsVillainsAction
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return !IsPlayersAction; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { IsPlayersAction = !value; }
        }

        public bool IsRaise
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Type == ActionTypes.Raise; }
        }

        /// <summary>
        /// Tests only for the presence of the three keys, not their values, so
        /// SetPar(ActionParameters.IsFish, false), which stores 0, still makes this true.
        /// </summary>
        public bool ContainsFishRegPars
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Pars.ContainsKey(ActionParameters.IsFish) || Pars.ContainsKey(ActionParameters.IsReg) || Pars.ContainsKey(ActionParameters.IsFishOrAtLeast2RegsLeft); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetTitle()
        {
            // Prefixes "Player " or "Villain " by IsPlayersAction, then appends the type's text
            // from ToLongAbbrWithS.
            return (IsPlayersAction ? "Player " : "Villain ") + Type.ToLongAbbrWithS();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsDefault()
        {
            // Checks only the constraints: empty Pars and StatRanges, no PositionsUpdated and
            // PlayerId 0; Type, the player/villain side and PositionsDeprecated are not looked at.
            return Pars.Count == 0 &&
                StatRanges.Count == 0 &&
                PositionsUpdated == null &&
                PlayerId == 0;
        }

        // The descriptions are built as lists, not iterators: an iterator's class, nested here, would
        // make WPF load with the saved filters.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ActionInFilter SetBetSizing(double left, double right)
        {
            // Sets both bounds as two separate parameters through chained SetPar calls;
            // SetBetSizing(2, 3) leaves AmountInBBLeft at 2 and AmountInBBRight at 3.
            return SetPar(ActionParameters.AmountInBBLeft, left).SetPar(ActionParameters.AmountInBBRight, right);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ActionInFilter SetPar(ActionParameters par, double value)
        {
            // Stores value under par through AddOrSet and returns this, so calls can chain as
            // SetBetSizing does.
            Pars.AddOrSet(par, value);
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ActionInFilter SetPar(ActionParameters par, bool value = true)
        {
            // true becomes 1 and false becomes 0, so the key is stored either way; with no
            // argument the value is true.
            Pars.AddOrSet(par, value ? 1 : 0);
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemovePar(ActionParameters par)
        {
            // Unlike SetPar this returns nothing, so it cannot end a chain.
            Pars.RemoveIfExists(par);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ActionInFilter PrepareToOverlapCheking()
        {
            // Builds the helper from the current Pars; it must run on both filters before Overlaps
            // is called with non-empty Pars, since OverlapHelper is assigned only here.
            OverlapHelper = new ActionParametersHelper(Pars).Build();
            return this;
        }

        /// <summary>
        /// Null until PrepareToOverlapCheking runs; Overlaps reads it on both this and other.
        /// </summary>
        public ActionParametersHelper OverlapHelper
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Overlaps(ActionInFilter other)
        {
            // The test is one-sided: each constraint this filter sets must be present and
            // compatible in other, while constraints only other sets are mostly not examined, so
            // a.Overlaps(b) and b.Overlaps(a) can differ.
            if (Type != other.Type) return false;
            if (IsPlayersAction != other.IsPlayersAction) return false;
            // Positions are compared through their computed values, so a legacy 0 on either side
            // already counts as every position.
            if (!Positions.Overlaps(other.Positions)) return false;
            // Only this filter's id restricts: 0 accepts any other id, while 5 requires other to
            // have 5.
            if (PlayerId != 0 && PlayerId != other.PlayerId) return false;

            // Any stat range on this filter makes the result false, whatever other holds.
            if (StatRanges.Count > 0) return false;
            // No parameters on this side means no further constraints, so the result is true
            // regardless of other's parameters.
            if (Pars.Count == 0) return true;
            // This filter has parameter constraints that an empty other cannot meet.
            if (other.Pars.Count == 0) return false;


            // The fish/reg presence flag is compared in both directions, unlike the checks below,
            // so it must match even when only other carries such keys.
            if (OverlapHelper.ContainsRegFishPars != other.OverlapHelper.ContainsRegFishPars) return false;
            // Each of these nullable flags is a constraint only when set on this side; then other
            // must hold the same value, and null on other fails, e.g. this IsLimp true with
            // other's IsLimp null gives false.
            if (OverlapHelper.IsFirstNonFoldActionOnStreet != null && OverlapHelper.IsFirstNonFoldActionOnStreet != other.OverlapHelper.IsFirstNonFoldActionOnStreet) return false;
            if (OverlapHelper.IsLastNonFoldActionOnStreet != null && OverlapHelper.IsLastNonFoldActionOnStreet != other.OverlapHelper.IsLastNonFoldActionOnStreet) return false;
            if (OverlapHelper.IsInPositionToEveryone != null && OverlapHelper.IsInPositionToEveryone != other.OverlapHelper.IsInPositionToEveryone) return false;
            if (OverlapHelper.IsFirstPlayersActionOnStreet != null && OverlapHelper.IsFirstPlayersActionOnStreet != other.OverlapHelper.IsFirstPlayersActionOnStreet) return false;
            if (OverlapHelper.IsLastPlayersActionOnStreet != null && OverlapHelper.IsLastPlayersActionOnStreet != other.OverlapHelper.IsLastPlayersActionOnStreet) return false;
            if (OverlapHelper.IsHeroByNickname != null && OverlapHelper.IsHeroByNickname != other.OverlapHelper.IsHeroByNickname) return false;
            if (OverlapHelper.IsRaiseNotAllinPossible != null && OverlapHelper.IsRaiseNotAllinPossible != other.OverlapHelper.IsRaiseNotAllinPossible) return false;
            if (OverlapHelper.IsOutOfPositionToEveryone != null && OverlapHelper.IsOutOfPositionToEveryone != other.OverlapHelper.IsOutOfPositionToEveryone) return false;
            if (OverlapHelper.IsFirstRaiseOnStreet != null && OverlapHelper.IsFirstRaiseOnStreet != other.OverlapHelper.IsFirstRaiseOnStreet) return false;
            if (OverlapHelper.IsInPositionPostflopToAllVpiped != null && OverlapHelper.IsInPositionPostflopToAllVpiped != other.OverlapHelper.IsInPositionPostflopToAllVpiped) return false;
            if (OverlapHelper.IsOutOfPositionPostflopToAllVpiped != null && OverlapHelper.IsOutOfPositionPostflopToAllVpiped != other.OverlapHelper.IsOutOfPositionPostflopToAllVpiped) return false;
            if (OverlapHelper.IsLimp != null && OverlapHelper.IsLimp != other.OverlapHelper.IsLimp) return false;
            if (OverlapHelper.IsNotLimp != null && OverlapHelper.IsNotLimp != other.OverlapHelper.IsNotLimp) return false;
            if (OverlapHelper.HadLimpOpp != null && OverlapHelper.HadLimpOpp != other.OverlapHelper.HadLimpOpp) return false;
            if (OverlapHelper.PostedStraddle != null && OverlapHelper.PostedStraddle != other.OverlapHelper.PostedStraddle) return false;
            if (OverlapHelper.NotPostedStraddle != null && OverlapHelper.NotPostedStraddle != other.OverlapHelper.NotPostedStraddle) return false;
            if (OverlapHelper.IsCallAllinPossible != null && OverlapHelper.IsCallAllinPossible != other.OverlapHelper.IsCallAllinPossible) return false;
            if (OverlapHelper.IsCallNotAllinPossible != null && OverlapHelper.IsCallNotAllinPossible != other.OverlapHelper.IsCallNotAllinPossible) return false;
            if (OverlapHelper.OnlyAllin != null && OverlapHelper.OnlyAllin != other.OverlapHelper.OnlyAllin) return false;
            if (OverlapHelper.ExcludeAllin != null && OverlapHelper.ExcludeAllin != other.OverlapHelper.ExcludeAllin) return false;
            if (OverlapHelper.IsReg != null && OverlapHelper.IsReg != other.OverlapHelper.IsReg) return false;
            if (OverlapHelper.IsFish != null && OverlapHelper.IsFish != other.OverlapHelper.IsFish) return false;
            if (OverlapHelper.IsFishOrAtLeast2RegsLeft != null && OverlapHelper.IsFishOrAtLeast2RegsLeft != other.OverlapHelper.IsFishOrAtLeast2RegsLeft) return false;
            if (OverlapHelper.IsRaisePossible != null && OverlapHelper.IsRaisePossible != other.OverlapHelper.IsRaisePossible) return false;
            if (OverlapHelper.IsHeroLeftInHand != null && OverlapHelper.IsHeroLeftInHand != other.OverlapHelper.IsHeroLeftInHand) return false;
            if (OverlapHelper.IsNotHeroByNickname != null && OverlapHelper.IsNotHeroByNickname != other.OverlapHelper.IsNotHeroByNickname) return false;
            if (OverlapHelper.IsFirstRaiseOnStreetPossible != null && OverlapHelper.IsFirstRaiseOnStreetPossible != other.OverlapHelper.IsFirstRaiseOnStreetPossible) return false;
            // Each of these ranges, when set on this side, requires other to set the same range
            // and the two to overlap, with the Overlaps tolerance argument at 0.0; a missing range
            // on other gives false.
            if (OverlapHelper.AmountInBBRange != null && (other.OverlapHelper.AmountInBBRange == null || !OverlapHelper.AmountInBBRange.Overlaps(other.OverlapHelper.AmountInBBRange, 0.0))) return false;
            if (OverlapHelper.AmountInMRange != null && (other.OverlapHelper.AmountInMRange == null || !OverlapHelper.AmountInMRange.Overlaps(other.OverlapHelper.AmountInMRange, 0.0))) return false;
            if (OverlapHelper.AmountToPotRange != null && (other.OverlapHelper.AmountToPotRange == null || !OverlapHelper.AmountToPotRange.Overlaps(other.OverlapHelper.AmountToPotRange, 0.0))) return false;
            if (OverlapHelper.AmountToInitialPotRange != null && (other.OverlapHelper.AmountToInitialPotRange == null || !OverlapHelper.AmountToInitialPotRange.Overlaps(other.OverlapHelper.AmountToInitialPotRange, 0.0))) return false;
            if (OverlapHelper.AmountToPrevActionRange != null && (other.OverlapHelper.AmountToPrevActionRange == null || !OverlapHelper.AmountToPrevActionRange.Overlaps(other.OverlapHelper.AmountToPrevActionRange, 0.0))) return false;
            if (OverlapHelper.PotBeforeActionRange != null && (other.OverlapHelper.PotBeforeActionRange == null || !OverlapHelper.PotBeforeActionRange.Overlaps(other.OverlapHelper.PotBeforeActionRange, 0.0))) return false;
            if (OverlapHelper.StacksizeInBBRange != null && (other.OverlapHelper.StacksizeInBBRange == null || !OverlapHelper.StacksizeInBBRange.Overlaps(other.OverlapHelper.StacksizeInBBRange, 0.0))) return false;
            if (OverlapHelper.StacksizeInMRange != null && (other.OverlapHelper.StacksizeInMRange == null || !OverlapHelper.StacksizeInMRange.Overlaps(other.OverlapHelper.StacksizeInMRange, 0.0))) return false;
            if (OverlapHelper.StacksizeToInitPotRange != null && (other.OverlapHelper.StacksizeToInitPotRange == null || !OverlapHelper.StacksizeToInitPotRange.Overlaps(other.OverlapHelper.StacksizeToInitPotRange, 0.0))) return false;
            if (OverlapHelper.EffStacksizeInBBRange != null && (other.OverlapHelper.EffStacksizeInBBRange == null || !OverlapHelper.EffStacksizeInBBRange.Overlaps(other.OverlapHelper.EffStacksizeInBBRange, 0.0))) return false;
            if (OverlapHelper.EffStacksizeInMRange != null && (other.OverlapHelper.EffStacksizeInMRange == null || !OverlapHelper.EffStacksizeInMRange.Overlaps(other.OverlapHelper.EffStacksizeInMRange, 0.0))) return false;
            if (OverlapHelper.EffStacksizeToInitPotRange != null && (other.OverlapHelper.EffStacksizeToInitPotRange == null || !OverlapHelper.EffStacksizeToInitPotRange.Overlaps(other.OverlapHelper.EffStacksizeToInitPotRange, 0.0))) return false;
            if (OverlapHelper.EffStacksizeToPrevActionRange != null && (other.OverlapHelper.EffStacksizeToPrevActionRange == null || !OverlapHelper.EffStacksizeToPrevActionRange.Overlaps(other.OverlapHelper.EffStacksizeToPrevActionRange, 0.0))) return false;
            if (OverlapHelper.EffStacksizeToPotRange != null && (other.OverlapHelper.EffStacksizeToPotRange == null || !OverlapHelper.EffStacksizeToPotRange.Overlaps(other.OverlapHelper.EffStacksizeToPotRange, 0.0))) return false;
            if (OverlapHelper.EffStacksizeAmongVpipedInMRange != null && (other.OverlapHelper.EffStacksizeAmongVpipedInMRange == null || !OverlapHelper.EffStacksizeAmongVpipedInMRange.Overlaps(other.OverlapHelper.EffStacksizeAmongVpipedInMRange, 0.0))) return false;
            if (OverlapHelper.EffStacksizeAmongVpipedInBBRange != null && (other.OverlapHelper.EffStacksizeAmongVpipedInBBRange == null || !OverlapHelper.EffStacksizeAmongVpipedInBBRange.Overlaps(other.OverlapHelper.EffStacksizeAmongVpipedInBBRange, 0.0))) return false;
            if (OverlapHelper.PossibleCallRangeInBBRange != null && (other.OverlapHelper.PossibleCallRangeInBBRange == null || !OverlapHelper.PossibleCallRangeInBBRange.Overlaps(other.OverlapHelper.PossibleCallRangeInBBRange, 0.0))) return false;
            if (OverlapHelper.PossibleCallRangeInMRange != null && (other.OverlapHelper.PossibleCallRangeInMRange == null || !OverlapHelper.PossibleCallRangeInMRange.Overlaps(other.OverlapHelper.PossibleCallRangeInMRange, 0.0))) return false;
            if (OverlapHelper.PossibleCallRangeToPotRange != null && (other.OverlapHelper.PossibleCallRangeToPotRange == null || !OverlapHelper.PossibleCallRangeToPotRange.Overlaps(other.OverlapHelper.PossibleCallRangeToPotRange, 0.0))) return false;
            if (OverlapHelper.PossibleCallRangeToInitialPotRange != null && (other.OverlapHelper.PossibleCallRangeToInitialPotRange == null || !OverlapHelper.PossibleCallRangeToInitialPotRange.Overlaps(other.OverlapHelper.PossibleCallRangeToInitialPotRange, 0.0))) return false;
            if (OverlapHelper.PossibleCallRangeToPrevActionRange != null && (other.OverlapHelper.PossibleCallRangeToPrevActionRange == null || !OverlapHelper.PossibleCallRangeToPrevActionRange.Overlaps(other.OverlapHelper.PossibleCallRangeToPrevActionRange, 0.0))) return false;
            if (OverlapHelper.PossibleCallRangeToEffStacksizeRange != null && (other.OverlapHelper.PossibleCallRangeToEffStacksizeRange == null || !OverlapHelper.PossibleCallRangeToEffStacksizeRange.Overlaps(other.OverlapHelper.PossibleCallRangeToEffStacksizeRange, 0.0))) return false;
            if (OverlapHelper.PossibleRaiseRangeInBBRange != null && (other.OverlapHelper.PossibleRaiseRangeInBBRange == null || !OverlapHelper.PossibleRaiseRangeInBBRange.Overlaps(other.OverlapHelper.PossibleRaiseRangeInBBRange, 0.0))) return false;
            if (OverlapHelper.PossibleRaiseRangeInMRange != null && (other.OverlapHelper.PossibleRaiseRangeInMRange == null || !OverlapHelper.PossibleRaiseRangeInMRange.Overlaps(other.OverlapHelper.PossibleRaiseRangeInMRange, 0.0))) return false;
            if (OverlapHelper.PossibleRaiseRangeToPotRange != null && (other.OverlapHelper.PossibleRaiseRangeToPotRange == null || !OverlapHelper.PossibleRaiseRangeToPotRange.Overlaps(other.OverlapHelper.PossibleRaiseRangeToPotRange, 0.0))) return false;
            if (OverlapHelper.RangePossibleRaiseRangeToInitialPot != null && (other.OverlapHelper.RangePossibleRaiseRangeToInitialPot == null || !OverlapHelper.RangePossibleRaiseRangeToInitialPot.Overlaps(other.OverlapHelper.RangePossibleRaiseRangeToInitialPot, 0.0))) return false;
            if (OverlapHelper.PossibleRaiseRangeToPrevActionRange != null && (other.OverlapHelper.PossibleRaiseRangeToPrevActionRange == null || !OverlapHelper.PossibleRaiseRangeToPrevActionRange.Overlaps(other.OverlapHelper.PossibleRaiseRangeToPrevActionRange, 0.0))) return false;
            if (OverlapHelper.PossibleRaiseRangeToEffStacksizeRange != null && (other.OverlapHelper.PossibleRaiseRangeToEffStacksizeRange == null || !OverlapHelper.PossibleRaiseRangeToEffStacksizeRange.Overlaps(other.OverlapHelper.PossibleRaiseRangeToEffStacksizeRange, 0.0))) return false;
            if (OverlapHelper.PossibleBetAmountInBBRange != null && (other.OverlapHelper.PossibleBetAmountInBBRange == null || !OverlapHelper.PossibleBetAmountInBBRange.Overlaps(other.OverlapHelper.PossibleBetAmountInBBRange, 0.0))) return false;
            if (OverlapHelper.PossibleBetAmountInMRange != null && (other.OverlapHelper.PossibleBetAmountInMRange == null || !OverlapHelper.PossibleBetAmountInMRange.Overlaps(other.OverlapHelper.PossibleBetAmountInMRange, 0.0))) return false;
            if (OverlapHelper.PossibleBetAmountToPotRange != null && (other.OverlapHelper.PossibleBetAmountToPotRange == null || !OverlapHelper.PossibleBetAmountToPotRange.Overlaps(other.OverlapHelper.PossibleBetAmountToPotRange, 0.0))) return false;
            if (OverlapHelper.PossibleBetAmountToInitialPotRange != null && (other.OverlapHelper.PossibleBetAmountToInitialPotRange == null || !OverlapHelper.PossibleBetAmountToInitialPotRange.Overlaps(other.OverlapHelper.PossibleBetAmountToInitialPotRange, 0.0))) return false;
            if (OverlapHelper.PossibleBetAmountToPrevActionRange != null && (other.OverlapHelper.PossibleBetAmountToPrevActionRange == null || !OverlapHelper.PossibleBetAmountToPrevActionRange.Overlaps(other.OverlapHelper.PossibleBetAmountToPrevActionRange, 0.0))) return false;
            if (OverlapHelper.BetSizeToEffStackRange != null && (other.OverlapHelper.BetSizeToEffStackRange == null || !OverlapHelper.BetSizeToEffStackRange.Overlaps(other.OverlapHelper.BetSizeToEffStackRange, 0.0))) return false;
            if (OverlapHelper.PlayersLeftInHandRange != null && (other.OverlapHelper.PlayersLeftInHandRange == null || !OverlapHelper.PlayersLeftInHandRange.Overlaps(other.OverlapHelper.PlayersLeftInHandRange, 0.0))) return false;
            // Every constraint set on this side was matched by other.
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // Gives e.g. "Player Raise (3)" for three parameters; with none the null interpolates
            // as empty, leaving "Player Raise " with a trailing space.
            return $"{(IsPlayersAction ? "Player" : "Villain")} {Type} {(Pars.Count > 0 ? ("(" + Pars.Count + ")") : null)}";
        }
    }

    /// <summary>
    /// The description of a filter's action as text runs, kept out of ActionInFilter, whose
    /// members protobuf-net reflects.
    /// </summary>
    public static class ActionInFilterDescription
    {
        /// <summary>
        /// Lazy sequence: a title run with the player or villain font, then every detail run with
        /// the configured Indent prepended to its text.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<Inline> GetDescriptionInlines(this ActionInFilter actionInFilter)
        {
            // The configuration is read when enumeration starts, not when the method is called.
            var popupHudEditorScope = ConfigFilterDescription.I;
            yield return new Run(actionInFilter.GetTitle()).WithFontOptions(actionInFilter.IsPlayersAction ? popupHudEditorScope.PlayersActionFont : popupHudEditorScope.VillainsActionFont);

            foreach (var x in actionInFilter.GetDetailsInlines())
            {
                // The indent is written into the run's own Text before it is yielded, so the
                // caller receives the modified run object.
                x.Text = popupHudEditorScope.Indent + x.Text;
                yield return x;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<Run> GetDetailsInlines(this ActionInFilter actionInFilter)
        {
            var popupHudEditorScope = ConfigFilterDescription.I;
            // Compared through the computed Positions, so legacy values that read as unrestricted
            // (0 or every flag but Straddle) also produce no line.
            if (actionInFilter.Positions != ActionInFilter.AllPositions)
                yield return new Run(Properties.Poker.Position + ": " + actionInFilter.Positions.ToStringRepresentation()).WithFontOptions(popupHudEditorScope.DetailsFont);

            if (actionInFilter.PlayerId != 0)
                yield return new Run("Player Id = " + actionInFilter.PlayerId).WithFontOptions(popupHudEditorScope.DetailsFont);

            // The parameter runs come from AutoDescriptionHelper, which is given the whole Pars
            // map and a function that describes each item.
            foreach (var s in AutoDescriptionHelper.GetDescription(actionInFilter.Pars, x => AutoDescriptionHelper.GetDescription(x)))
                yield return s;

            if (actionInFilter.StatRanges.Count > 0)
            {
                foreach (FilterStatRange statRange in actionInFilter.StatRanges)
                {
                    // Entries whose FilterId fails IsValidEntityId<Filter> are skipped without any
                    // run.
                    if (statRange.FilterId.IsValidEntityId<Filter>())
                    {
                        yield return new Run(statRange.GetDescription()).WithFontOptions(popupHudEditorScope.DetailsFont);
                    }
                }

                // Printed only inside the non-empty branch: the flag with no stat ranges adds
                // nothing, yet the footnote still appears when every range was skipped as invalid.
                if (actionInFilter.IsStatRangesAppliedToLeftVillains)
                {
                    yield return new Run("*" + Properties.PopupHudEditor.StatRangesAppliedToLeftVillains).WithFontOptions(popupHudEditorScope.FootnoteFont);
                }
            }
        }
    }
}
