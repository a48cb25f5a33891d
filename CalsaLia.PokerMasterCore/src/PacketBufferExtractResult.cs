using System.Collections.Generic;
using JalriVo;

namespace CalsaLia.PokerMasterCore
{
    /// <summary>
    /// The buffered packets that make up one whole game packet, and the split made to free it.
    /// </summary>
    public class PacketBufferExtractResult
    {
        public List<PacketReceivedEventArgs> ExtractedPackets;
        public PacketSplitResult PacketSplit;
    }

    /// <summary>
    /// A buffered packet that held the end of one game packet and the start of the next, and the
    /// two packets it was cut into.
    /// </summary>
    public class PacketSplitResult
    {
        public PacketReceivedEventArgs SplittedPacket;
        public List<PacketReceivedEventArgs> ResultedPackets;
    }
}
