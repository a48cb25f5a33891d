using System;
using System.Runtime.CompilerServices;
using ZenreVex.Poker;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// Data for regular define stats
    /// </summary>
    public class RegDefineStats
    {
        public NicknameRoom NicknameRoom;

        #region Data for calculation
        /// <summary>
        /// Total hand's count in player stat file
        /// </summary>
        public int Hands;

        /// <summary>
        /// Vpip hand's count
        /// </summary>
        public int HandsVpip;

        /// <summary>
        /// PFR hand's count
        /// </summary>
        public int HandsPfr;
        #endregion

        private Lazy<double> lazyVpip;
        public Lazy<double> lazyPfr;

        public RegDefineStats()
        {
            lazyVpip = new Lazy<double>(CalculateVpip);
            lazyPfr = new Lazy<double>(CalculatePfr);
        }

        /// <summary>
        /// Vpip In Percents
        /// </summary>
        public double Vpip => lazyVpip.Value;
        /// <summary>
        /// Pfr in percents
        /// </summary>
        public double Pfr => lazyPfr.Value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private double CalculateVpip()
        {
            // Ratio is rounded to two places before scaling, so 37 of 120 hands gives 0.31 and
            // then 31, never 30.83. With no hands it reports 100.
            if (Hands != 0) return Math.Round((double)HandsVpip / Hands, 2) * 100;
            return 100;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private double CalculatePfr()
        {
            // Same rounding as VPIP: 5 of 40 hands gives 0.13 and then 13.
            if (Hands != 0) return Math.Round((double)HandsPfr / Hands, 2) * 100;
            return 100;
        }
    }
}
