using System;
using Common;
using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Config
{
    /// <summary>
    /// The last border applied in the editor's border dialog: a custom value, or the id of a template.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class ConfigEditorBorderDialog : SingleFileObject<ConfigEditorBorderDialog>
    {
        private static ConfigEditorBorderDialog _instance;

        [ProtoMember(1)]
        public BorderOptions LastAppliedCustomBorder;
        [ProtoMember(2)]
        public int LastAppliedTemplatedBorderId;
        [ProtoMember(3)]
        public bool IsLastAppliedTemplatedBorder;

        public static ConfigEditorBorderDialog I => _instance ?? (_instance = new ConfigEditorBorderDialog().Load());
    }
}
