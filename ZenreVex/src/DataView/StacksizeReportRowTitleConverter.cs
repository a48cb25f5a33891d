/*
 * Formats stack-size range titles as big-blind labels, for example 20 to 40 as "20-40 bb" and 100
 * to positive infinity as "100+ bb".
 */
using System;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
    public class StacksizeReportRowTitleConverter : IReportRowTitleConverter
    {
        public string Convert(object rowTitle)
        {
            Range range = (Range)rowTitle;

            return String.Format("{0}{1} bb",
                range.Left,
                Double.IsPositiveInfinity(range.Right) ? "+" : "-" + range.Right);
        }

        public bool CanConvert(object rowTitle)
        {
            return rowTitle is Range;
        }
    }
}
