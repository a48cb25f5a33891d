/*
 * Reassembles PokerMaster server packets that arrive split across captured chunks, keeping at most
 * one in-progress packet per source/destination endpoint pair. A starting chunk whose declared
 * length matches its size is parsed at once. A starting chunk with any other size opens a new
 * buffer and replaces any unfinished one for that pair. Other chunks are appended to the open
 * buffer and returned once it parses. The lock serializes calls, since they all share
 * _packetsBytes.
 */
using CalsaLia.PokerMasterCore.Helpers;
using CalsaLia.PokerMasterCore.Packets;
using JalriVo;
using JalriVo.Traffic;
using System.Collections.Generic;
using CalsaLia.PokerMasterCore.Services;
using JalriVo.Common;

namespace CalsaLia.PokerMasterCore
{
    public partial class PokerMasterSingleConcatService : IPokerMasterConcatService
    {
        readonly ILoggerPM _logger;
        readonly object _locker = new object();

        public SCPacket TryParse(PacketReceivedEventArgs e)
        {
            lock (_locker)
            {
                SCPacket result;

                // The key holds both IPs and ports, so chunks from different connections never
                // mix.
                SourceDestination sourceDestination = new SourceDestination(e.IPSource, e.Source.Port, e.IPDestination, e.Destination.Port);
                var startingPacket = PokerMasterPacketConcatService.IsStartingPacket(e.Bytes);
                int length = startingPacket ? PokerMasterPacketConcatService.ReadPacketLength(e.Bytes) : 0;

                // A starting chunk longer than its declared length also fails this test and is
                // buffered by the next branch.
                if (startingPacket && length == e.Bytes.Length)
                {
                    result = PokerMasterPacketConcatService.TryParseSCPacket(e.Bytes);
                }
                else if (startingPacket)
                {
                    if (_packetsBytes.ContainsKey(sourceDestination))
                    {
                        _logger.LogWarning("Trying to parse starting packet while previous packet has not been fully received.");
                        _packetsBytes.Remove(sourceDestination);
                    }

                    _packetsBytes.Add(sourceDestination,
                        new ConcatingPacket<SCPacket>(e.Bytes, PokerMasterPacketConcatService.ReadPacketLength(e.Bytes), e.CreatedTimeStamp, e.SequenceNumber));

                    result = null;
                }
                else
                {
                    if (_packetsBytes.ContainsKey(sourceDestination))
                    {
                        var concatingPacket = _packetsBytes[sourceDestination];
                        concatingPacket.Add(e.Bytes);

                        // On success the buffer is removed, so the next starting chunk for this
                        // pair opens a fresh one.
                        if (concatingPacket.TryParse(5, out var assemledPacket))
                        {
                            _packetsBytes.Remove(sourceDestination);
                            result = assemledPacket;
                        }
                        else
                        {
                            result = null;
                        }
                    }
                    else
                    {
                        // A chunk with no open buffer for its pair is logged and dropped.
                        _logger.LogWarning(string.Format("Trying to parse partial packet #{0} while starting packet has not been received yet", e.SequenceNumber));

                        result = null;
                    }

                }

                return result;
            }
        }
    }
}
