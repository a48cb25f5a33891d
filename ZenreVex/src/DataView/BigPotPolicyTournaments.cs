/*
 * Tournament big-pot test: a positive AmountWon is a big win and a negative one a big loss when
 * the result moves over 30% of the starting stack either way or exceeds 20 big blinds.
 */
using ZenreVex.DataModel;
using System;
namespace ZenreVex.DataView
{
    public class BigPotPolicyTournaments : IBigPotPolicy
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
            // Example: winning 400 from a 1000 stack gives 0.4, which is big even below 20 bb.
            if ((double)reportHandData.AmountWon / reportHandData.InitialStackSize > 0.3)
                return true;
            if ((double)reportHandData.AmountWon / reportHandData.InitialStackSize < -0.3)
                return true;
            if (Math.Abs(reportHandData.AmountWonInBb) > 20)
                return true;
            return false;
        }
    }
}
