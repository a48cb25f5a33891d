/*
 * Extension methods that turn a StatData's case and opportunity counts into a whole-number
 * percentage, and pair a StatData with a short filter id to make a FilterStatData.
 */
using System;

using System.Runtime.CompilerServices;

namespace ZenreVex.DataModel
{
    public static class FilterStatDataExt
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double StatValue(this FilterStatData statData)
        {
            if (statData.StatData.Cases == 0)
                return 0;

            // Math.Round rounds halves to even by default, so 1 case in 8 opportunities gives
            // 12.5, which becomes 12.
            return Math.Round(statData.StatData.Cases / (double)statData.StatData.Opportunities * 100);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FilterStatData ToFsd(this StatData statData, ushort filterShortId)
        {
            return new FilterStatData(filterShortId, statData);
        }
    }
}
