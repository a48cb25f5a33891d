using System;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A report filter: conditions on the hands, on the tournaments and on the rebuys.
    /// </summary>
    [ProtoBuf.ProtoContract]
    public class ReportFilter : IEquatable<ReportFilter>
    {
        /// <summary>
        /// Protobuf tags: keep each number on its field so saved filters still load.
        /// </summary>
        [ProtoBuf.ProtoMember(1)] public ReportHandDataFilter ReportHandDataFilter = new ReportHandDataFilter();
        [ProtoBuf.ProtoMember(2)] public TournamentInfoFilter TournamentInfoFilter = new TournamentInfoFilter();
        [ProtoBuf.ProtoMember(3)] public Range RebuysRange = Range.ZeroToInf;

        public bool IsRebuysRangeDefault => RebuysRange.IsZeroToInf;

        public bool HitsAllHands()
        {
            return ReportHandDataFilter.HitsAllHands() && TournamentInfoFilter.HitsAllHands() && IsRebuysRangeDefault;
        }

        public bool Equals(ReportFilter other)
        {
            return other != null && ReportHandDataFilter.Equals(other.ReportHandDataFilter) && TournamentInfoFilter.Equals(other.TournamentInfoFilter) && RebuysRange.Equals(other.RebuysRange);
        }

        public override bool Equals(object obj) => Equals(obj as ReportFilter);

        /// <summary>
        /// Equal filters have equal RebuysRange values, so hashing it alone stays consistent with
        /// Equals.
        /// </summary>
        public override int GetHashCode() => RebuysRange.GetHashCode();
    }
}
