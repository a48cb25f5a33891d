using System;

namespace ZenreVex.Poker
{
    /// <summary>
    /// Table positions as flags, one bit a seat, from BB (lowest bit, acts last postflop) up to UTG
    /// and Straddle; a set of flags is a group of positions.
    /// </summary>
    [Flags]
    public enum Positions
    {
        Empty = 0,
        None = Empty,
        BB = 1,
        SB = 1 << 1,
        BTN = 1 << 2,
        CO = 1 << 3,
        MP2 = 1 << 4,
        MP1 = 1 << 5,
        MP = 1 << 6,
        UTG2 = 1 << 7,
        UTG1 = 1 << 8,
        UTG = 1 << 9,
        Straddle = 1 << 10
    }
}
