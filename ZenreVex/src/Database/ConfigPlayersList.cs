using System;
using Common;
using ProtoBuf;
using ZenreVex.DataView;

namespace ZenreVex.Database
{
    /// <summary>
    /// The players list's settings: expanded or not, cash or tournament mode and the filter of
    /// each mode.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class ConfigPlayersList : SingleFileObject<ConfigPlayersList>
    {
        private static ConfigPlayersList _instance;

        [ProtoMember(1)]
        public bool IsExpanded;
        /// <summary>
        /// Null until the user picks a mode.
        /// </summary>
        [ProtoMember(2)]
        public bool? IsCashSelected;
        [ProtoMember(3)]
        public PlayersCashFilter PlayersCashFilter = new PlayersCashFilter();
        [ProtoMember(4)]
        public PlayersTournametnsFilter PlayersTournamentsFilter = new PlayersTournametnsFilter();

        public static ConfigPlayersList I => _instance ?? (_instance = new ConfigPlayersList().Load());
    }
}
