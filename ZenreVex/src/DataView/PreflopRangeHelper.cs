using System.Collections.Generic;

namespace ZenreVex.DataView
{
    public static class PreflopRangeHelper
    {
        public static IEnumerable<int> EnumeratePairCellNumbers()
        {
            // The 13 diagonal cells, i.e. the pocket pairs.
            for (int i = 0; i < 13; i++)
                yield return PreflopDiagramHelper.GetCellNmb(i, i);
        }

        public static bool AreRangesEqual(bool[] range1, bool[] range2)
        {
            // Arrays of different lengths are never equal.
            if (range1.Length != range2.Length)
                return false;
            for (int i = 0; i < range1.Length; i++)
                if (range1[i] != range2[i])
                    return false;
            return true;
        }
    }
}
