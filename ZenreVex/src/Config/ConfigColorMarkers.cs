using System;
using System.Collections.Generic;
using Common;
using ProtoBuf;
using ZenreVex.Model;

namespace ZenreVex.Config
{
    /// <summary>
    /// The colour markers players can be marked with.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class ConfigColorMarkers : SingleFileObject<ConfigColorMarkers>
    {
        private static ConfigColorMarkers _instance;

        /// <summary>
        /// The numbers in ProtoMember are the keys in the saved file; changing or reusing one
        /// breaks reading files already saved.
        /// </summary>
        [ProtoMember(1)]
        public List<ColorMarker> ColorMarkers = new List<ColorMarker>();

        /// <summary>
        /// Loaded from its file on first access and reused after.
        /// </summary>
        public static ConfigColorMarkers I => _instance ?? (_instance = new ConfigColorMarkers().Load());
    }
}
