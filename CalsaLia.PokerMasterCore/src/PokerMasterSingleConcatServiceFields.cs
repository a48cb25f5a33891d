using System.Collections.Generic;
using CalsaLia.PokerMasterCore.Packets;
using CalsaLia.PokerMasterCore.Services;
using JalriVo.Traffic;

namespace CalsaLia.PokerMasterCore
{
    public partial class PokerMasterSingleConcatService
    {
        /// <summary>
        /// Partial packets being joined, one entry for each source and destination pair.
        /// </summary>
        readonly Dictionary<SourceDestination, ConcatingPacket<SCPacket>> _packetsBytes = new Dictionary<SourceDestination, ConcatingPacket<SCPacket>>();

        public PokerMasterSingleConcatService(ILoggerPM logger)
        {
            _logger = logger;
        }
    }
}
