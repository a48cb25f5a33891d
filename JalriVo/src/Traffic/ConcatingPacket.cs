using System;
using System.Collections.Generic;
using System.IO;
using ProtoBuf;

namespace JalriVo.Traffic {
    /// <summary>
    /// Collects the TCP fragments of one packet of a known total length until its protobuf
    /// message, which follows a header, can be read.
    /// </summary>
    public class ConcatingPacket<T> where T : class {
        private readonly List<byte> _bytes;
        private readonly int _length;
        private readonly DateTime _createdTimeStamp;
        private readonly uint _sequenceNumber;

        public ConcatingPacket(byte[] bytes, int length, DateTime createdTimeStamp, uint sequenceNumber) {
            _bytes = new List<byte>(bytes);
            _length = length;
            _createdTimeStamp = createdTimeStamp;
            _sequenceNumber = sequenceNumber;
        }

        public void Add(byte[] bytes) {
            _bytes.AddRange(bytes);
        }

        /// <summary>
        /// False until the total length has arrived, or when the message after the header doesn't
        /// read; bytes past the total length are ignored.
        /// </summary>
        public bool TryParse(int headerLength, out T packet) {
            packet = null;
            if (_bytes.Count < _length || _length < headerLength) return false;
            try {
                using (var stream = new MemoryStream(_bytes.ToArray(), headerLength, _length - headerLength))
                    packet = Serializer.Deserialize<T>(stream);
            }
            catch (Exception) {
                packet = null;
            }
            return packet != null;
        }
    }
}
