using JalriVo;

namespace ZenreVex.Common
{
    /// <summary>
    /// Captures network traffic and hands out its TCP payloads one at a time.
    /// </summary>
    public interface ITrafficSniffer
    {
        void StartCapture();

        PacketReceivedEventArgs ReadNextPacket();
    }
}
