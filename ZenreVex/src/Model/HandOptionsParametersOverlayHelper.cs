/*
 * Reads hand-level filter options from a dictionary of HandOptionParameters to doubles into typed
 * fields, in the same way as the other EnumParametersHelper subclasses. The fields are empty until
 * Build runs. Build fills the blind, chipsum, player-count and ante ranges, the hero, fish,
 * regular and straddle flags, the two hidden ranges and the position, then returns this so it can
 * be chained after the constructor. A flag is null when its key is absent, and a range is null
 * when both of its bound keys are absent. The two hidden ranges and the position are handled
 * separately, as described below.
 */
using System;
using System.Collections.Generic;
using Common;
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.Model
{
    public class HandOptionsParametersOverlayHelper : EnumParametersHelper<HandOptionParameters>
    {
        public Range BigBlindRange;
        public bool? HeroOnBB;
        public bool? HeroOnSB;
        public bool? HeroOnSbOrBB;
        public Range ChipsumRange;
        public Range PlayersInHandRange;
        public bool? IsZoom;
        public Range AnteRange;
        public bool? IsFishOnBB;
        public bool? IsFishOnSB;
        public bool? IsFishOnSBorBB;
        public bool? IsRegsOnBlinds;
        public bool? IsSomebodyPostedBlindsOutOfQueue;
        public bool? IsHeroOnStraddle;
        public bool? HasStraddle;
        public bool? HasNoStraddle;
        public bool? IsFishOnStraddle;
        public bool? IsRegOnStraddle;
        public Range BBHiddenRange;
        public Range BuyInHiddenRange;
        /// <summary>
        /// Copy taken from _playersPosition during Build. After that it does not follow changes to
        /// the dictionary, while the property below reads the dictionary on every access.
        /// </summary>
        public Positions? PlayersPosition;

        public Positions? _playersPosition
        {
            get
            {
                // The stored double is truncated to int before the enum cast, so 3.7 becomes 3. C#
                // allows the cast even when no Positions member has that value.
                if (Pars.TryGetValue(HandOptionParameters.PlayersPosition, out double d))
                    return (Positions)((int)d);

                return null;
            }
        }


        public HandOptionsParametersOverlayHelper(Dictionary<HandOptionParameters, double> pars)
            : base(pars)
        { }

        public HandOptionsParametersOverlayHelper Build()
        {
            BigBlindRange = GetRange(HandOptionParameters.BBLeft, HandOptionParameters.BBRight);
            HeroOnBB = GetBool(HandOptionParameters.HeroOnBb);
            HeroOnSB = GetBool(HandOptionParameters.HeroOnSB);
            HeroOnSbOrBB = GetBool(HandOptionParameters.HeroOnSBOrBB);
            ChipsumRange = GetRange(HandOptionParameters.ChipsumLeft, HandOptionParameters.ChipsumRight);
            PlayersInHandRange = GetRange(HandOptionParameters.PlayersInHandLeft, HandOptionParameters.PlayersInHandRight);
            IsZoom = GetBool(HandOptionParameters.IsZoom);
            AnteRange = GetRange(HandOptionParameters.AnteLeft, HandOptionParameters.AnteRight);
            IsFishOnBB = GetBool(HandOptionParameters.FishOnBB);
            IsFishOnSB = GetBool(HandOptionParameters.FishOnSB);
            IsFishOnSBorBB = GetBool(HandOptionParameters.FishOnSBorBB);
            IsRegsOnBlinds = GetBool(HandOptionParameters.RegsOnBlinds);
            IsSomebodyPostedBlindsOutOfQueue = GetBool(HandOptionParameters.SomebodyPostedBlindsOutOfQueue);
            // HasStraddle and HasNoStraddle come from separate keys and are read independently, so
            // each one can be null, true or false on its own.
            HasStraddle = GetBool(HandOptionParameters.HasStraddle);
            HasNoStraddle = GetBool(HandOptionParameters.HasNoStraddle);
            IsFishOnStraddle = GetBool(HandOptionParameters.IsFishOnStraddle);
            IsRegOnStraddle = GetBool(HandOptionParameters.IsRegOnStraddle);
            IsHeroOnStraddle = GetBool(HandOptionParameters.HeroOnStraddle);
            // Always non-null with a lower bound of 0, since no left key is read. A missing right
            // key gives Range(0, +infinity).
            BBHiddenRange = new Range(0, GetDouble(HandOptionParameters.BBHiddenRight) ?? double.PositiveInfinity);
            BuyInHiddenRange = new Range(0, GetDouble(HandOptionParameters.BuyInHiddenRight) ?? double.PositiveInfinity);
            PlayersPosition = _playersPosition;           

            return this;
        }
    }
}
