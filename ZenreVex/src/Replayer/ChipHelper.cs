using System.Collections.Generic;
using System.Linq;
using ZenreVex.Replayer.Chips;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// Turns an amount into chips of a profile's denominations and lays them out in heaps.
    /// </summary>
    public static class ChipHelper
    {
        /// <summary>
        /// Largest denominations first; a rest below the smallest chip gets one smallest chip.
        /// </summary>
        public static List<ReplayerChip> GetChips(double amount, List<ReplayerChip> chips)
        {
            var result = new List<ReplayerChip>();
            var rest = amount;
            foreach (var chip in chips.OrderByDescending(x => x.Value))
                while (rest >= chip.Value - 1e-9)
                {
                    result.Add(chip);
                    rest -= chip.Value;
                }
            if (rest > 1e-9 && chips.Count > 0)
                result.Add(chips.OrderBy(x => x.Value).First());
            return result;
        }

        /// <summary>
        /// One heap per denomination, split at maxChipsInHeap; only the first maxHeaps heaps are kept.
        /// </summary>
        public static List<List<ReplayerChip>> GetChipHeaps(List<ReplayerChip> chips, int maxHeaps, int maxChipsInHeap)
        {
            return chips.GroupBy(x => x.Value)
                .SelectMany(g => g.Select((c, i) => (c, i)).GroupBy(x => x.i / maxChipsInHeap, x => x.c).Select(x => x.ToList()))
                .Take(maxHeaps).ToList();
        }
    }
}
