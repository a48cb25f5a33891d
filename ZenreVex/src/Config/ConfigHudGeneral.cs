using System;
using Common;
using ProtoBuf;

namespace ZenreVex.Config
{
    /// <summary>
    /// General HUD settings: gaps, hiding, locking and scaling.
    /// </summary>
    [Serializable]
    [ProtoContract]
    [Config, ViewModel(typeof(ConfigHudGeneralViewModel))]
    public class ConfigHudGeneral : SingleFileObject<ConfigHudGeneral>
    {
        private static ConfigHudGeneral _instance;

        /// <summary>
        /// Zero defaults, so IsRequired only makes them always written.
        /// </summary>
        [ProtoMember(1, IsRequired = true)]
        public double HudAreaGapX;
        [ProtoMember(2, IsRequired = true)]
        public double HudAreaGapY;
        [ProtoMember(3)]
        public bool HideHudIfFolded;
        [ProtoMember(4)]
        public bool IsHudLocked;
        [ProtoMember(5)]
        public bool CustomGapBetweenStats;
        [ProtoMember(6, IsRequired = true)]
        public double GapBetweenStatsX = 1;
        [ProtoMember(7, IsRequired = true)]
        public double GapBetweenStatsY = 3;
        [ProtoMember(8)]
        public bool HideHudIfHeroFolded;
        /// <summary>
        /// Defaults to true, so IsRequired keeps a saved false.
        /// </summary>
        [ProtoMember(9, IsRequired = true)]
        public bool EnableHudScaling = true;
        [ProtoMember(10)]
        public bool EnableHudBasedOnConvertedHh;
        [ProtoMember(11)]
        public bool UpdateHudOnlyOnHerosAction;
        /// <summary>
        /// Non-zero default; IsRequired keeps a saved 0 from loading back as 0.5.
        /// </summary>
        [ProtoMember(12, IsRequired = true)]
        public double MinHudScaleRatio = 0.5;
        [ProtoMember(13)]
        public bool ShowLastShowdown;
        [ProtoMember(14)]
        public bool DisablePopups;

        /// <summary>
        /// Loaded from its file on first access and reused after.
        /// </summary>
        public static ConfigHudGeneral I => _instance ?? (_instance = new ConfigHudGeneral().Load());
    }
}
