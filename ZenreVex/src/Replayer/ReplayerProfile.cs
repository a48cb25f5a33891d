using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using ZenreVex.Config;
using ZenreVex.Poker;
using ZenreVex.Replayer.Chips;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// A replayer look: a folder under Replayers holding one image per chip denomination, named by its value (e.g. "0.5.png").
    /// </summary>
    public class ReplayerProfile
    {
        public string RootDir;
        public List<ReplayerChip> Chips;
        public int MaxChipHeapsInBet = 4;
        public int MaxChipsInHeap = 10;

        public ReplayerProfile(string rootDir)
        {
            RootDir = rootDir;
            Chips = Directory.Exists(rootDir)
                ? Directory.GetFiles(rootDir, "*.png")
                    .Select(x => (ok: double.TryParse(Path.GetFileNameWithoutExtension(x), NumberStyles.Float, CultureInfo.InvariantCulture, out var v), v, x))
                    .Where(x => x.ok && x.v > 0).OrderByDescending(x => x.v)
                    .Select(x => new ReplayerChip { Value = x.v, FileName = x.x }).ToList()
                : new List<ReplayerChip>();
        }

        private static List<ReplayerProfile> all;

        public static List<ReplayerProfile> All
        {
            get
            {
                if (all == null)
                {
                    var dir = Path.Combine(Environment.CurrentDirectory, "Replayers");
                    all = Directory.Exists(dir) ? Directory.GetDirectories(dir).OrderBy(x => x).Select(x => new ReplayerProfile(x)).ToList() : new List<ReplayerProfile>();
                    if (all.Count == 0)
                        all.Add(new ReplayerProfile(dir));
                }
                return all;
            }
        }

        /// <summary>
        /// The profile chosen for the room, or the first one.
        /// </summary>
        public static ReplayerProfile ForRoom(Rooms room)
        {
            return ConfigReplayer.I.ReplayersForRooms.TryGetValue(room, out var dir) && All.FirstOrDefault(x => x.RootDir == dir) is ReplayerProfile p ? p : All[0];
        }
    }
}
