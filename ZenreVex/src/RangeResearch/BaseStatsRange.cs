using ProtoBuf;
using ZenreVex.DataModel;

namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// The VPIP and hands-count bounds a range report's players must lie in.
    /// </summary>
    [ProtoContract]
    public class BaseStatsRange
    {
        [ProtoMember(1)]
        public Range Vpip = Range.ZeroTo100;
        [ProtoMember(2)]
        public Range Hands = Range.ZeroToInf;

        public bool HitsAll => (Vpip == null || Vpip.Left <= 0 && Vpip.Right >= 100) && (Hands == null || Hands.IsZeroToInf);

        /// <summary>
        /// A player without base stats hits only bounds that take everyone.
        /// </summary>
        public bool Hits(BaseStats stats)
        {
            if (stats == null)
                return HitsAll;
            return (Vpip == null || Vpip.Contains(stats.Vpip, 1e-6)) && (Hands == null || Hands.Contains(stats.Hands));
        }
    }
}
