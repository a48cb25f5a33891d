using System.Collections.Generic;
using JalriVo;

namespace ZenreVex.Common
{
    /// <summary>
    /// Orders by sequence number only, with no null checks.
    /// </summary>
    public class PacketComparerBySequenceNmb : IComparer<PacketReceivedEventArgs>
    {
        public int Compare(PacketReceivedEventArgs x, PacketReceivedEventArgs y) => x.SequenceNumber.CompareTo(y.SequenceNumber);
    }
}
