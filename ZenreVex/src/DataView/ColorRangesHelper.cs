/*
 * Maps a stat value to a color: the first range in list order that contains the value wins, and a
 * missing value or no matching range yields null.
 */
using ZenreVex.Model;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ZenreVex.DataView
{
    public class ColorRangesHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetColor(List<ColorRange> colorRanges, double? statValue)
        {
            if (!statValue.HasValue)
                return null;

            return colorRanges.FirstOrDefault(x => x.Range.Contains(statValue.Value))?.Color;
        }
    }
}
