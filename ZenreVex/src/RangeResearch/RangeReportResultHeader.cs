using System;
using System.Collections.Generic;
using ProtoBuf;

namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// What a stored report was built from and how: counts, date, and where its data lies.
    /// </summary>
    [ProtoContract]
    public class RangeReportResultHeader
    {
        [ProtoMember(1)]
        public RangeReport Report;
        [ProtoMember(2)]
        public int PlayersFound;
        [ProtoMember(3)]
        public int PlayersProcessed;
        [ProtoMember(4)]
        public int PlayersLoaded;
        [ProtoMember(5)]
        public int HandsProcessed;
        [ProtoMember(6)]
        public DateTime DateBuilt;
        [ProtoMember(7)]
        public bool IsSavedAsLargeObjects;
        [ProtoMember(8)]
        public List<uint> LargeObjectIds;

        private RangeReportResultHeader()
        {
        }

        public RangeReportResultHeader(RangeReport report, int playersFound, int playersProcessed, int playersLoaded, int handsProcessed, DateTime dateBuilt)
        {
            Report = report;
            PlayersFound = playersFound;
            PlayersProcessed = playersProcessed;
            PlayersLoaded = playersLoaded;
            HandsProcessed = handsProcessed;
            DateBuilt = dateBuilt;
        }

        /// <summary>
        /// Forgets the build: counts, date and data location; the report itself stays.
        /// </summary>
        public void ClearData()
        {
            PlayersFound = PlayersProcessed = PlayersLoaded = HandsProcessed = 0;
            DateBuilt = default(DateTime);
            IsSavedAsLargeObjects = false;
            LargeObjectIds = null;
        }
    }
}
