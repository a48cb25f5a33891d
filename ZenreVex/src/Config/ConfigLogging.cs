using System;
using Common;
using ProtoBuf;

namespace ZenreVex.Config
{
    /// <summary>
    /// Which log channels are switched on.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class ConfigLogging : SingleFileObject<ConfigLogging>
    {
        private static ConfigLogging _instance;

        /// <summary>
        /// All flags default to false, so none needs IsRequired to keep a saved value.
        /// </summary>
        [ProtoMember(1)]
        public bool EnableHudLogging;
        [ProtoMember(2)]
        public bool EnableAutoImportLogging;
        [ProtoMember(3)]
        public bool EnableDatabaseLogging;
        [ProtoMember(4)]
        public bool IsPokerMasterLoggingEnabled;

        /// <summary>
        /// Loaded from its file on first access and reused after.
        /// </summary>
        public static ConfigLogging I => _instance ?? (_instance = new ConfigLogging().Load());
    }
}
