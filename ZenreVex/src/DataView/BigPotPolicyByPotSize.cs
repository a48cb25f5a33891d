/*
 * Flags a hand as a big win or big loss by the sign of AmountWon when its absolute big-blind
 * result exceeds 5 in limit games or 20 otherwise; a zero result is neither.
 */
using ZenreVex.DataModel;
using System;
namespace ZenreVex.DataView
{
    public class BigPotPolicyByPotSize : IBigPotPolicy
    {
        public bool IsBigWin(ReportHandData reportHandData)
        {
            return reportHandData.AmountWon > 0 && CheckIfBigPot(reportHandData);
        }

        public bool IsBigLoss(ReportHandData reportHandData)
        {
            return reportHandData.AmountWon < 0 && CheckIfBigPot(reportHandData);
        }

        private bool CheckIfBigPot(ReportHandData reportHandData)
        {
            double bb = Math.Abs(reportHandData.AmountWonInBb);
            // Example: 8 bb counts as big only in limit.
            if (reportHandData.IsLimit)
                return bb > 5;
            return bb > 20;
        }
    }
}
