/*
 * Holds per-seat totals for a live hand and derives the final pot from them.
 */
using System.Linq;
using ZenreVex.Poker;

namespace ZenreVex.Live
{
    public class SummaryDataLive
    {
        #region Properties

        public double[] Investments { get; set; }

        public double[] BetAmounts { get; set; }

        public double UncalledBet { get; set; }

        public int UncalledBetSetNmb { get; set; }

        #endregion

        #region Public properties

        /// <summary>
        /// The uncalled bet goes back to its owner, so it leaves the pot; for example, investments
        /// of 10 and 30 with an uncalled bet of 20 give 20.
        /// </summary>
        public double FinalPot => Investments.Sum() - UncalledBet;

        #endregion

        #region Constructors and Destructors

        public SummaryDataLive()
        {
        }

        #endregion
    }
}
