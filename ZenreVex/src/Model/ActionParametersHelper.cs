/*
 * Turns a dictionary of ActionParameters to double values into typed fields that can be read
 * directly. The constructor only passes the dictionary to the base class, and the fields stay at
 * their defaults (null, or false for ContainsRegFishPars) until Build runs. Build fills every
 * field from the dictionary through the base class helpers GetBool, GetRange and GetDouble, and
 * returns the same object, so the usual use is new ActionParametersHelper(pars).Build(). Flags
 * come out as null when their key is absent, so a caller can tell a condition that was not set
 * from one set to false. Ranges come out as null when neither of their two bound keys is present,
 * except the four possible-bet-amount ranges, which always get a value.
 */
using System;
using System.Collections.Generic;
using Common;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    public class ActionParametersHelper : EnumParametersHelper<ActionParameters>
    {
        /// <summary>
        /// Each bool? is three-valued after Build: null when its key is missing, true when the
        /// stored value is within 1e-06 of 1, and false for any other value, such as 0 or 2.
        /// </summary>
        public bool? IsFirstNonFoldActionOnStreet;
        public bool? IsLastNonFoldActionOnStreet;
        public bool? IsInPositionToEveryone;
        public bool? IsFirstPlayersActionOnStreet;
        public bool? IsLastPlayersActionOnStreet;
        public bool? IsHeroByNickname;
        public bool? OnlyAllin;
        public bool? ExcludeAllin;
        public bool? IsReg;
        public bool? IsFish;
        public bool? IsFishOrAtLeast2RegsLeft;
        public bool? IsRaisePossible;
        public bool? IsHeroLeftInHand;
        public bool? IsNotHeroByNickname;
        public bool? IsCallAllinPossible;
        public bool? IsCallNotAllinPossible;
        public bool? IsRaiseNotAllinPossible;
        public bool? IsOutOfPositionToEveryone;
        public bool? IsFirstRaiseOnStreet;
        public bool? IsInPositionPostflopToAllVpiped;
        public bool? IsOutOfPositionPostflopToAllVpiped;
        public bool? IsFirstRaiseOnStreetPossible;
        /// <summary>
        /// Plain bool, not bool?, because it records whether any of the IsReg, IsFish or
        /// IsFishOrAtLeast2RegsLeft keys is present at all, whatever their values.
        /// </summary>
        public bool ContainsRegFishPars;
        public bool? PostedStraddle;
        public bool? NotPostedStraddle;
        public bool? IsLimp;
        public bool? IsNotLimp;
        public bool? HadLimpOpp;

        /// <summary>
        /// Each Range field is filled from a left/right key pair. A missing left bound becomes 0, a
        /// missing right bound becomes positive infinity, and the field is null only when both keys
        /// are missing.
        /// </summary>
        public Range AmountInBBRange;
        public Range AmountToPotRange;
        public Range AmountToInitialPotRange;
        public Range AmountInMRange;
        public Range AmountToPrevActionRange;
        public Range PotBeforeActionRange;
        public Range StacksizeToInitPotRange;
        public Range StacksizeInBBRange;
        public Range StacksizeInMRange;
        public Range EffStacksizeInBBRange;
        public Range EffStacksizeInMRange;
        public Range EffStacksizeToInitPotRange;
        public Range EffStacksizeToPrevActionRange;
        public Range EffStacksizeToPotRange;
        public Range EffStacksizeAmongVpipedInBBRange;
        public Range EffStacksizeAmongVpipedInMRange;
        public Range PossibleCallRangeInBBRange;
        public Range PossibleRaiseRangeInBBRange;
        /// <summary>
        /// Unlike the other ranges, the four PossibleBetAmount ranges are never null after Build
        /// and have no finite upper bound.
        /// </summary>
        public Range PossibleBetAmountInBBRange;
        public Range PossibleCallRangeInMRange;
        public Range PossibleRaiseRangeInMRange;
        public Range PossibleBetAmountInMRange;
        public Range PossibleCallRangeToPotRange;
        public Range PossibleRaiseRangeToPotRange;
        public Range PossibleBetAmountToPotRange;
        public Range PossibleCallRangeToInitialPotRange;
        public Range RangePossibleRaiseRangeToInitialPot;
        public Range PossibleBetAmountToInitialPotRange;
        public Range PossibleCallRangeToPrevActionRange;
        public Range PossibleRaiseRangeToPrevActionRange;
        public Range PossibleBetAmountToPrevActionRange;
        public Range BetSizeToEffStackRange;
        public Range PossibleCallRangeToEffStacksizeRange;
        public Range PossibleRaiseRangeToEffStacksizeRange;
        public Range PlayersLeftInHandRange;

        /// <summary>
        /// Keeps the caller's dictionary by reference. Later edits to it are not seen by the fields
        /// until Build is called again.
        /// </summary>
        public ActionParametersHelper(Dictionary<ActionParameters, double> pars)
            : base(pars)
        { }

        /// <summary>
        /// Each call reads the dictionary again and overwrites every field, so calling it twice is
        /// harmless and picks up changes made to the dictionary in between.
        /// </summary>
        public ActionParametersHelper Build()
        {
            IsFirstNonFoldActionOnStreet = GetBool(ActionParameters.IsFirstNonFoldActionOnStreet);
            IsLastNonFoldActionOnStreet = GetBool(ActionParameters.IsLastNonFoldActionOnStreet);
            IsInPositionToEveryone = GetBool(ActionParameters.IsInPositionToEveryone);
            IsFirstPlayersActionOnStreet = GetBool(ActionParameters.IsFirstPlayersActionOnStreet);
            IsLastPlayersActionOnStreet = GetBool(ActionParameters.IsLastPlayersActionOnStreet);
            IsHeroByNickname = GetBool(ActionParameters.IsHeroByNickname);
            OnlyAllin = GetBool(ActionParameters.OnlyAllin);
            ExcludeAllin = GetBool(ActionParameters.ExcludeAllin);
            IsReg = GetBool(ActionParameters.IsReg);
            IsFish = GetBool(ActionParameters.IsFish);
            IsFishOrAtLeast2RegsLeft = GetBool(ActionParameters.IsFishOrAtLeast2RegsLeft);
            IsRaisePossible = GetBool(ActionParameters.IsRaisePossible);
            IsHeroLeftInHand = GetBool(ActionParameters.IsHeroLeftInHand);
            IsNotHeroByNickname = GetBool(ActionParameters.IsNotHeroByNickname);
            IsCallAllinPossible = GetBool(ActionParameters.IsCallAllinPossible);
            IsCallNotAllinPossible = GetBool(ActionParameters.IsCallNotAllinPossible);
            IsRaiseNotAllinPossible = GetBool(ActionParameters.IsRaiseNotAllinPossible);
            IsOutOfPositionToEveryone = GetBool(ActionParameters.IsOutOfPositionToEveryone);
            IsFirstRaiseOnStreet = GetBool(ActionParameters.IsFirstRaiseOnStreet);
            IsInPositionPostflopToAllVpiped = GetBool(ActionParameters.IsInPositionPostflopToAllVpiped);
            IsOutOfPositionPostflopToAllVpiped = GetBool(ActionParameters.IsOutOfPositionPostflopToAllVpiped);
            IsFirstRaiseOnStreetPossible = GetBool(ActionParameters.IsFirstRaiseOnStreetPossible);
            PostedStraddle = GetBool(ActionParameters.PostedStraddle);
            NotPostedStraddle = GetBool(ActionParameters.NotPostedStraddle);
            IsLimp = GetBool(ActionParameters.IsLimp);
            IsNotLimp = GetBool(ActionParameters.IsNotLimp);
            HadLimpOpp = GetBool(ActionParameters.HadLimpOpp);

            // Tests only whether the keys exist. For example, with pars holding IsReg = 0, IsReg
            // becomes false while ContainsRegFishPars is still true.
            ContainsRegFishPars = Pars.ContainsKey(ActionParameters.IsReg)
                                || Pars.ContainsKey(ActionParameters.IsFish)
                                || Pars.ContainsKey(ActionParameters.IsFishOrAtLeast2RegsLeft);

            // Worked example: with only AmountInBBLeft = 2.5 present this gives Range(2.5,
            // +infinity). With only AmountInBBRight = 10 it gives Range(0, 10). With neither key
            // it gives null.
            AmountInBBRange = GetRange(ActionParameters.AmountInBBLeft, ActionParameters.AmountInBBRight);
            AmountToPotRange = GetRange(ActionParameters.AmountToPotLeft, ActionParameters.AmountToPotRight);
            AmountToInitialPotRange = GetRange(ActionParameters.AmountToInitialPotLeft, ActionParameters.AmountToInitialPotRight);
            AmountInMRange = GetRange(ActionParameters.AmountInMLeft, ActionParameters.AmountInMRight);
            AmountToPrevActionRange = GetRange(ActionParameters.AmountToPrevActionLeft, ActionParameters.AmountToPrevActionRight);
            PotBeforeActionRange = GetRange(ActionParameters.PotBeforeActionLeft, ActionParameters.PotBeforeActionRight);
            StacksizeToInitPotRange = GetRange(ActionParameters.StacksizeToInitPotLeft, ActionParameters.StacksizeToInitPotRight);
            StacksizeInBBRange = GetRange(ActionParameters.StacksizeInBBLeft, ActionParameters.StacksizeInBBRight);
            StacksizeInMRange = GetRange(ActionParameters.StacksizeInMLeft, ActionParameters.StacksizeInMRight);
            EffStacksizeInBBRange = GetRange(ActionParameters.EffStacksizeInBBLeft, ActionParameters.EffStacksizeInBBRight);
            EffStacksizeInMRange = GetRange(ActionParameters.EffStacksizeInMLeft, ActionParameters.EffStacksizeInMRight);
            EffStacksizeToInitPotRange = GetRange(ActionParameters.EffStacksizeToInitPotLeft, ActionParameters.EffStacksizeToInitPotRight);
            EffStacksizeToPrevActionRange = GetRange(ActionParameters.EffStacksizeToPrevActionLeft, ActionParameters.EffStacksizeToPrevActionRight);
            EffStacksizeToPotRange = GetRange(ActionParameters.EffStacksizeToPotLeft, ActionParameters.EffStacksizeToPotRight);
            EffStacksizeAmongVpipedInBBRange = GetRange(ActionParameters.EffStacksizeAmongVpipedInBBLeft, ActionParameters.EffStacksizeAmongVpipedInBBRight);
            EffStacksizeAmongVpipedInMRange = GetRange(ActionParameters.EffStacksizeAmongVpipedInMLeft, ActionParameters.EffStacksizeAmongVpipedInMRight);
            PossibleCallRangeInBBRange = GetRange(ActionParameters.PossibleCallRangeInBBLeft, ActionParameters.PossibleCallRangeInBBRight);
            PossibleRaiseRangeInBBRange = GetRange(ActionParameters.PossibleRaiseRangeInBBLeft, ActionParameters.PossibleRaiseRangeInBBRight);
            // Built directly instead of through GetRange, so no right-bound key is read. A missing
            // left key gives Range(0, +infinity) rather than null. For example,
            // PossibleBetAmountInBBLeft = 3 gives Range(3, +infinity).
            PossibleBetAmountInBBRange = new Range(GetDouble(ActionParameters.PossibleBetAmountInBBLeft) ?? 0, double.PositiveInfinity);
            PossibleCallRangeInMRange = GetRange(ActionParameters.PossibleCallRangeInMLeft, ActionParameters.PossibleCallRangeInMRight);
            PossibleRaiseRangeInMRange = GetRange(ActionParameters.PossibleRaiseRangeInMLeft, ActionParameters.PossibleRaiseRangeInMRight);
            PossibleBetAmountInMRange = new Range(GetDouble(ActionParameters.PossibleBetAmountInMLeft) ?? 0, double.PositiveInfinity);
            PossibleCallRangeToPotRange = GetRange(ActionParameters.PossibleCallRangeToPotLeft, ActionParameters.PossibleCallRangeToPotRight);
            PossibleRaiseRangeToPotRange = GetRange(ActionParameters.PossibleRaiseRangeToPotLeft, ActionParameters.PossibleRaiseRangeToPotRight);
            PossibleBetAmountToPotRange = new Range(GetDouble(ActionParameters.PossibleBetAmountToPotLeft) ?? 0, double.PositiveInfinity);
            PossibleCallRangeToInitialPotRange = GetRange(ActionParameters.PossibleCallRangeToInitialPotLeft, ActionParameters.PossibleCallRangeToInitialPotRight);
            RangePossibleRaiseRangeToInitialPot = GetRange(ActionParameters.PossibleRaiseRangeToInitialPotLeft, ActionParameters.PossibleRaiseRangeToInitialPotRight);
            PossibleBetAmountToInitialPotRange = new Range(GetDouble(ActionParameters.PossibleBetAmountToInitialPotLeft) ?? 0, double.PositiveInfinity);
            PossibleCallRangeToPrevActionRange = GetRange(ActionParameters.PossibleCallRangeToPrevActionLeft, ActionParameters.PossibleCallRangeToPrevActionRight);
            PossibleRaiseRangeToPrevActionRange = GetRange(ActionParameters.PossibleRaiseRangeToPrevActionLeft, ActionParameters.PossibleRaiseRangeToPrevActionRight);
            PossibleBetAmountToPrevActionRange = new Range(GetDouble(ActionParameters.PossibleBetAmountToPrevActionLeft) ?? 0, double.PositiveInfinity);
            BetSizeToEffStackRange = GetRange(ActionParameters.BetSizeToEffStackLeft, ActionParameters.BetSizeToEffStackRight);
            PossibleCallRangeToEffStacksizeRange = GetRange(ActionParameters.PossibleCallRangeToEffStacksizeLeft, ActionParameters.PossibleCallRangeToEffStacksizeRight);
            PossibleRaiseRangeToEffStacksizeRange = GetRange(ActionParameters.PossibleRaiseRangeToEffStacksizeLeft, ActionParameters.PossibleRaiseRangeToEffStacksizeRight);
            // Same left/right rule as the other ranges. For example, PlayersLeftInHandLeft = 2
            // alone gives Range(2, +infinity).
            PlayersLeftInHandRange = GetRange(ActionParameters.PlayersLeftInHandLeft, ActionParameters.PlayersLeftInHandRight);

            return this;
        }
    }
}
