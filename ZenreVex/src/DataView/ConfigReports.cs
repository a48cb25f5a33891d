using System;
using Common;
using ProtoBuf;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The reports window's settings: cash or tournament reports, the last chosen player or alias
    /// (alias id 0: none), how many recent filter files are kept and the report filters' state.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class ConfigReports : SingleFileObject<ConfigReports>
    {
        private static ConfigReports _instance;

        [ProtoMember(1)]
        public bool IsCashReportsSelected = true;
        [ProtoMember(2)]
        public NicknameRoom? LastSelectedPlayer;
        [ProtoMember(3)]
        public int LastSelectedAliasId;
        [ProtoMember(4)]
        public int MaxLastFiltersCount = 10;
        [ProtoMember(5)]
        public Reports.ReportFiltersStateInfo FiltersState;

        public static ConfigReports I => _instance ?? (_instance = new ConfigReports().Load());
    }

    /// <summary>
    /// The sessions window's settings: tournament or cash sessions, the last chosen player or alias
    /// (alias id 0: none) and the date range.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class ConfigSessions : SingleFileObject<ConfigSessions>
    {
        private static ConfigSessions _instance;

        [ProtoMember(1)]
        public bool IsTourniesSessionsSelected;
        [ProtoMember(2)]
        public NicknameRoom? LastSelectedPlayer;
        [ProtoMember(3)]
        public int LastSelectedAliasId;
        [ProtoMember(4)]
        public ReportDateRange DateRange;

        public static ConfigSessions I => _instance ?? (_instance = new ConfigSessions().Load());
    }
}
