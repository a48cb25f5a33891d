/*
 * Pairs a chip value with a file name for the replayer.
 */
namespace ZenreVex.Replayer.Chips
{
    public struct ReplayerChip
    {
        public double Value;
        public string FileName;
    }
}
