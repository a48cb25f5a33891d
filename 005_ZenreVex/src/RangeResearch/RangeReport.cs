using ProtoBuf;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// A saved range-research report.
    /// </summary>
    [ProtoContract]
    public class RangeReport : MultiEntity
    {
        /// <summary>
        /// The filter the report is built for instead of a popup's stats, or null.
        /// </summary>
        [ProtoMember(1)]
        public Filter CustomFilter;

        public bool IsCustomFilterReport => CustomFilter != null;
    }
}
