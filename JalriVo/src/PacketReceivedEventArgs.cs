using System;
using System.Net;

namespace JalriVo {
    /// <summary>
    /// One captured TCP payload with its endpoints, sequence number and time stamps.
    /// </summary>
    public class PacketReceivedEventArgs : EventArgs {
        public byte[] Bytes;
        public byte[] Header;
        public IPEndPoint Source;
        public IPEndPoint Destination;
        public uint SequenceNumber;
        public DateTime CreatedTimeStamp;
        public DateTime PushedTimeStamp;
        public DateTime DateAddedToBuffer;

        /// <summary>
        /// Both addresses throw if the endpoint they read is null.
        /// </summary>
        public string IPSource => Source.Address.ToString();

        public string IPDestination => Destination.Address.ToString();

        public PacketReceivedEventArgs Clone() {
            // This is a shallow copy: Bytes, Header and both endpoints stay shared with the
            // original, so changing the clone's arrays changes the source's too.
            return (PacketReceivedEventArgs)MemberwiseClone();
        }

        public override string ToString() {
            // Bytes?.Length prints nothing when Bytes is null, leaving ", bytes".
            return $"#{SequenceNumber} {Source} -> {Destination}, {Bytes?.Length} bytes";
        }
    }
}
