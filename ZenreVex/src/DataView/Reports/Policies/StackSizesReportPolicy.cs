/*
 * Assigns a hand to a stack-depth bucket. It divides the initial stack by the big blind amount and
 * returns the first range in the chosen list that contains the result. There are two presets, one
 * for cash and one for tournaments, and the last range in each is open-ended.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Common;
using ZenreVex.DataModel;

namespace ZenreVex.DataView.Reports.Policies
{
    /// <summary>
    /// Groups hands by stack size range in big blinds
    /// </summary>
    public class StackSizesReportPolicy : IReportGroupPolicy
    {
        public List<Range> StacksizeRanges;

        public static List<Range> CashReportStacksizes = new List<Range>
        {
            new Range(0, 20),
            new Range(20, 40),
            new Range(40, 80),
            new Range(80, 120),
            new Range(120, 200),
            new Range(200, 300),
            new Range(300, Double.PositiveInfinity)
        };

        public static List<Range> TourneysReportStacksizes = new List<Range>
        {
            new Range(0, 10),
            new Range(10, 15),
            new Range(15, 25),
            new Range(25, 40),
            new Range(40, 70),
            new Range(70, 100),
            new Range(100, Double.PositiveInfinity)
        };

        public StackSizesReportPolicy(List<Range> stacksizeRanges)
        {
            StacksizeRanges = stacksizeRanges;
        }

        public object GetGroup(ReportHandData reportHandData)
        {
            // Both operands are cast to double, so a BBAmount of 0 gives infinity or NaN instead
            // of an exception. Example: stack 1500 with big blind 50 gives 30. Adjacent ranges
            // share endpoints, so if Contains accepts an endpoint, the earlier range in list order
            // wins. If no range matches, the result is null.
            return StacksizeRanges.FirstOrDefault(x => x.Contains((double)reportHandData.InitialStackSize / (double)reportHandData.BBAmount, 0));
        }
    }
}
