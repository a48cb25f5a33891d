using System;
using Common;
using ProtoBuf;

namespace ZenreVex.Config
{
    /// <summary>
    /// How stat values are shown: decimals, opportunities and the opacity of small samples.
    /// </summary>
    [Serializable]
    [ProtoContract]
    [Config, AutoView, ViewModel(typeof(ConfigDataViewGeneralViewModel))]
    public class ConfigDataViewGeneral : SingleFileObject<ConfigDataViewGeneral>
    {
        private static ConfigDataViewGeneral _instance;

        /// <summary>
        /// IsRequired on a member with a non-zero default makes a saved zero get written. Otherwise
        /// the zero is dropped and loads back as the initial value.
        /// </summary>
        [ProtoMember(1, IsRequired = true)]
        public double MaxValueToDisplayOneDecimal = 10;
        [ProtoMember(2)]
        public bool Display99InsteadOf100;
        [ProtoMember(3, IsRequired = true)]
        public double OppsFontSize = 8;
        /// <summary>
        /// A string is written whenever it is not null, so it needs no IsRequired.
        /// </summary>
        [ProtoMember(4)]
        public string OppsForegroundBrush = "#7f7f7f";
        [ProtoMember(5, IsRequired = true)]
        public int MaxOppsToShowOpps = 100;
        [ProtoMember(6, IsRequired = true)]
        public double StatOpacityInCaseOfSmallSample = 0.5;
        [ProtoMember(7, IsRequired = true)]
        public int MaxOppsToEnableStatOpacity = 10;
        [ProtoMember(8)]
        public bool IsOpportunitiesInScopes;
        [ProtoMember(9, IsRequired = true)]
        public double BadgesSize = 16;

        /// <summary>
        /// Loaded from its file on first access and reused after.
        /// </summary>
        public static ConfigDataViewGeneral I => _instance ?? (_instance = new ConfigDataViewGeneral().Load());
    }
}
