using CalsaLia.PokerMasterCore;

namespace ZenreVex.Common
{
    public class PokerMasterPacketsTestBuffer : PokerMasterPacketsBuffer
    {
        /// <summary>
        /// No log is passed, and the base class checks for null before logging.
        /// </summary>
        public PokerMasterPacketsTestBuffer(PokerMasterPacketBufferExtractClient client) : base(null, client, null)
        {
        }

        /// <summary>
        /// Packets never expire in this buffer.
        /// </summary>
        public override void RemoveExpired(int expiredIntervalMs)
        {
        }
    }
}
