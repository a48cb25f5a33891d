using System;
using System.Buffers.Binary;
using CalsaLia.PokerMasterCore.Helpers;
using CalsaLia.PokerMasterCore.Packets;

namespace CalsaLia.PokerMasterCore.Services
{
    /// <summary>
    /// Reads the packet header: a start marker byte, then the whole packet's length (header
    /// included) as a big-endian int; the SCPacket message follows.
    /// </summary>
    public static class PokerMasterPacketConcatService
    {
        const byte StartMarker = 0xFE;
        const int HeaderLength = 5;

        public static bool IsStartingPacket(byte[] bytes) => IsStartingAt(bytes, 0);

        public static int ReadPacketLength(byte[] bytes) => BinaryPrimitives.ReadInt32BigEndian(bytes.AsSpan(1));

        /// <summary>
        /// The first position at or after startIndex where a header starts, or null.
        /// </summary>
        public static int? FindStartingPosition(byte[] bytes, int startIndex)
        {
            for (int i = startIndex; i < bytes.Length; i++)
            {
                if (IsStartingAt(bytes, i))
                    return i;
            }

            return null;
        }

        /// <summary>
        /// Null unless the bytes are exactly one whole packet whose message reads.
        /// </summary>
        public static SCPacket TryParseSCPacket(byte[] bytes)
        {
            if (!IsStartingPacket(bytes) || ReadPacketLength(bytes) != bytes.Length)
                return null;

            return ProtoHelperPM.TryDeserialize<SCPacket>(bytes.GetRange(HeaderLength, bytes.Length - HeaderLength));
        }

        static bool IsStartingAt(byte[] bytes, int index)
        {
            return bytes != null && bytes.Length - index >= HeaderLength && bytes[index] == StartMarker
                && BinaryPrimitives.ReadInt32BigEndian(bytes.AsSpan(index + 1)) >= HeaderLength;
        }
    }
}
