using System;
using System.Collections.Generic;
using Common;
using ProtoBuf;
using ZenreVex.Model;

namespace ZenreVex.Config
{
    /// <summary>
    /// The bet sizings stats are built for: a filter's own, or the ones kept in the config file.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class ConfigBetSizing : SingleFileObject<ConfigBetSizing>
    {
        [ProtoMember(1)]
        public bool DoNotCalculateBetSizingStats;
        [ProtoMember(2)]
        public List<BetSizingOption> BetSizingOptions = new List<BetSizingOption>();
    }
}
