using System;
using Common;
using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Config
{
    /// <summary>
    /// The last font applied in the editor's font dialog: a custom value, or the id of a template.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class ConfigEditorFontDialog : SingleFileObject<ConfigEditorFontDialog>
    {
        private static ConfigEditorFontDialog _instance;

        [ProtoMember(1)]
        public FontOptions LastAppliedFont;
        [ProtoMember(2)]
        public int LastAppliedTemplatedFontId;
        [ProtoMember(3)]
        public bool IsLastAppliedTemplatedFont;

        public static ConfigEditorFontDialog I => _instance ?? (_instance = new ConfigEditorFontDialog().Load());
    }
}
