using System;


namespace ZenreVex.Poker
{
    /// <summary> Universal calculator for rake value. </summary>
    public static class RakeHelper
    {
        /// <summary>
        /// A 4.5% rake capped at 3 pot units.
        /// </summary>
        static RakeHelper()
        {
            RakePercentage = 0.045;
            RakeCap = 3;
        }

        /// <summary> Approximate rake. Use for progressive raising cases such as AOF postflop actions.
        /// Actual rake might be slightly larger. </summary>
        public static double GetRakeApprox(double curPot, double potDelta)
        {
            // Rake already taken on the pot before this increase; once it reaches the cap, nothing
            // more is charged.
            var alreadyRaked = (curPot - potDelta) * RakePercentage;
            if (alreadyRaked >= RakeCap)
                return 0;

            // Example: pot 60, delta 20 gives 1.80 already taken and 0.90 new; total 2.70 stays
            // under the cap, so 0.90 is returned.
            var rake = potDelta * RakePercentage;
            if (alreadyRaked + rake >= RakeCap)
                return Math.Round(RakeCap - alreadyRaked, 2, MidpointRounding.ToEven);

            return Math.Round(rake, 2, MidpointRounding.ToEven);
        }
        public static double GetRakeApprox(double pot)
        {
            // With no delta, the whole pot is treated as new and the rake is capped at 3.
            return GetRakeApprox(pot, pot);
        }

        #region Private members
        private static double RakePercentage;
        private static double RakeCap;
        #endregion
    }
}
