using System;
using System.Collections.Generic;
using System.Timers;
using JalriVo;

namespace ZenreVex.Common
{
    /// <summary>
    /// Rejects nulls, so a null packet can never enter the sorted buffer.
    /// </summary>
    public class PokerMasterPacketsBufferComparer : IComparer<PacketReceivedEventArgs>
    {
        public int Compare(PacketReceivedEventArgs x, PacketReceivedEventArgs y)
        {
            if (x == null)
                throw new ArgumentNullException(nameof(x));

            if (y == null)
                throw new ArgumentNullException(nameof(y));

            return x.SequenceNumber.CompareTo(y.SequenceNumber);
        }
    }
}
