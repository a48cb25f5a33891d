using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using CalsaLia.PokerMasterCore;
using JalriVo;

namespace ZenreVex.Common
{
    /// <summary>
    /// Holds packets sorted by sequence number and releases them as the extract client finds them
    /// ready.
    /// </summary>
    public class PokerMasterPacketsBuffer
    {
        private readonly PokerMasterPacketBufferExtractClient _extractClient;
        private readonly SessionAdvanced _log;
        public SortedSet<PacketReceivedEventArgs> _buffer;
        public event Action<PacketReceivedEventArgs> ItemReleased;
        private readonly object _lock;
        private readonly int _id;
        private ActionTimer _expirationTimer;
        private int _extractedPacketsCount;

        public int ExtractedPacketsCount
        {
            get { return _extractedPacketsCount; }
            private set { _extractedPacketsCount = value; }
        }

        public PokerMasterPacketsBuffer(IComparer<PacketReceivedEventArgs> comparer, PokerMasterPacketBufferExtractClient client, SessionAdvanced log)
        {
            _lock = new object();
            _id = IdHelper.GenerateUniqueId();

            _extractClient = client;
            _log = log;
            // Equal sequence numbers count as the same packet, so Add drops a duplicate and Remove
            // matches by number.
            _buffer = new SortedSet<PacketReceivedEventArgs>(new PokerMasterPacketsBufferComparer());
            // Each tick removes packets older than 4000 ms.
            _expirationTimer = new ActionTimer(250, OnExpirationTimer).Launch();
        }

        public void Add(PacketReceivedEventArgs packet)
        {
            if (packet == null)
                throw new ArgumentNullException(nameof(packet));

            lock (_lock)
            {
                // Local time stamp; RemoveExpired measures age against it.
                packet.DateAddedToBuffer = DateTime.Now;
                _buffer.Add(packet);

                Flash();
            }
        }

        /// <summary>
        /// Returns only the packets from the last successful extraction round, or null if nothing
        /// was extracted.
        /// </summary>
        public List<PacketReceivedEventArgs> Flash()
        {
            lock (_lock)
            {
                List<PacketReceivedEventArgs> extractedPackets = null;

                PacketBufferExtractResult result;
                // Extract gets a fresh copy on every round, and the loop repeats until it returns
                // null.
                while ((result = _extractClient.Extract(_buffer.ToList())) != null)
                {
                    if (result.PacketSplit != null)
                    {
                        // A split packet is replaced in the buffer by the packets it was split
                        // into.
                        _buffer.Remove(result.PacketSplit.SplittedPacket);
                        foreach (var pkt in result.PacketSplit.ResultedPackets)
                        {
                            _buffer.Add(pkt);    
                        }
                    }

                    extractedPackets = result.ExtractedPackets;
                    if (extractedPackets != null)
                    {
                        foreach (var packet in result.ExtractedPackets)
                        {
                            // Handlers run while the lock is held.
                            ItemReleased?.Invoke(packet);
                            _buffer.Remove(packet);
                        }
                    }
                }

                return extractedPackets;
            }
        }

        public virtual void RemoveExpired(int expiredIntervalMs)
        {
            lock (_lock)
            {
                Flash();

                // The snapshot is needed because Flash changes the buffer during the loop.
                foreach (var x in _buffer.Where(x => (DateTime.Now - x.DateAddedToBuffer).TotalMilliseconds > expiredIntervalMs).ToList())
                {
                    // An earlier Flash in this loop may already have released this packet.
                    if (_buffer.Contains(x))
                    {
                        _buffer.Remove(x);
                        if (_log != null)
                        {
                            _log.LogMessage($"REMOVED from buffer because expired: {x}" + " " + _id);
                        }

                        //after removing we have to flash
                        var extractedResult = Flash();
                        if (extractedResult?.Count > 0)
                        {
                            _log?.LogMessage($"FLASHED {extractedResult.Count} packets during RemoveExpired" + " " + _id);
                        }
                    }
                }
            }
        }

        private void OnExpirationTimer()
        {
            RemoveExpired(4000);
        }
    }
}
