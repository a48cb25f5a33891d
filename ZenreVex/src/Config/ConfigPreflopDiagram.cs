using System;
using System.Collections.Generic;
using Common;
using ProtoBuf;
using ZenreVex.DataView;
using ZenreVex.Model;

namespace ZenreVex.Config
{
    /// <summary>
    /// Preflop diagram settings: the alternative range, the colours of call and raise ranges and
    /// the hand groups of action profit.
    /// </summary>
    [Serializable]
    [ProtoContract]
    [Config, ViewModel(typeof(ConfigPreflopDiagramViewModel))]
    public class ConfigPreflopDiagram : SingleFileObject<ConfigPreflopDiagram>
    {
        private static ConfigPreflopDiagram _instance;

        [ProtoMember(1)]
        public bool DisplayAlternativeRangeInHUD;
        [ProtoMember(2)]
        public bool DisplayAlternativeRangeInPopups;
        [ProtoMember(3)]
        public bool DisplayAlternativeRangeInStatInfo;
        [ProtoMember(4)]
        public bool SeparateAlternativeRangeInStatInfo;
        [ProtoMember(5)]
        public List<ColorRange> RaiseColorRanges = new List<ColorRange>();
        [ProtoMember(6)]
        public List<ColorRange> CallColorRanges = new List<ColorRange>();
        [ProtoMember(7)]
        public List<PreflopRangeGroup> ActionProfitRanges = new List<PreflopRangeGroup>();
        [ProtoMember(8)]
        public bool ExcludeIfFacedRaiseOrBetInRangeResearch;
        [ProtoMember(9)]
        public bool ExcludeIfFacedRaiseOrBetInHudPopups;
        [ProtoMember(10)]
        public int LastCreatedDiagramSizeId;

        public static ConfigPreflopDiagram I => _instance ?? (_instance = new ConfigPreflopDiagram().Load());

        /// <summary>
        /// The hand groups a restricted diagram lists hands by, in this order.
        /// </summary>
        public static List<PreflopRangeGroup> PreflopRangeGroups => I.ActionProfitRanges;
    }
}
