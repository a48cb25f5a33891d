using System;
using Common;
using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Fonts and indent of the texts that describe filters and display options.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class ConfigFilterDescription : SingleFileObject<ConfigFilterDescription>
    {
        /// <summary>
        /// Created and loaded on first access to I; later calls return the same instance.
        /// </summary>
        private static ConfigFilterDescription _instance;

        /// <summary>
        /// These numbers are the protobuf field tags of the saved settings. Keep each tag on its
        /// field and don't reuse one, or saved files load into the wrong fields. Fields missing
        /// from the data keep the initial values below.
        /// </summary>
        [ProtoMember(1)]
        public FontOptions Header1 = new FontOptions("#FFFFFF", 14) { IsBold = true };
        [ProtoMember(2)]
        public FontOptions DisplayOptionsFont = FontOptions.Default;
        [ProtoMember(3)]
        public FontOptions PlayersActionFont = new FontOptions("#FFFFFF", 12) { IsBold = true };
        [ProtoMember(4)]
        public FontOptions VillainsActionFont = new FontOptions("#7f7f7f", 12) { IsBold = true };
        [ProtoMember(5)]
        public FontOptions DetailsFont = FontOptions.Default;
        [ProtoMember(6)]
        public FontOptions FootnoteFont = new FontOptions("#7f7f7f", 10);
        [ProtoMember(7)]
        public string Indent = "    ";

        public static ConfigFilterDescription I => _instance ?? (_instance = new ConfigFilterDescription().Load());
    }
}
