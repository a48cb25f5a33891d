using System;
using Common;
using ProtoBuf;

namespace ZenreVex.PokerMaster
{
    /// <summary>
    /// PokerMaster settings.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class ConfigPokerMaster : SingleFileObject<ConfigPokerMaster>
    {
        private static ConfigPokerMaster _instance;

        /// <summary>
        /// Set once the user turns out to hold a PokerMaster licence.
        /// </summary>
        [ProtoMember(1)]
        public bool IsRelevantToUser;

        public static ConfigPokerMaster I => _instance ?? (_instance = new ConfigPokerMaster().Load());
    }
}
