using System;
using Common;
using ProtoBuf;
using ZenreVex.Model;

namespace ZenreVex.Config
{
    /// <summary>
    /// The last cell background applied in the editor's background dialog: a custom value, or the id of a template.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class ConfigEditorBackgroundDialog : SingleFileObject<ConfigEditorBackgroundDialog>
    {
        private static ConfigEditorBackgroundDialog _instance;

        [ProtoMember(1)]
        public CellBackground LastAppliedCustomBackground;
        [ProtoMember(2)]
        public int LastAppliedTemplatedBackgroundId;
        [ProtoMember(3)]
        public bool IsLastAppliedTemplatedBackground;

        public static ConfigEditorBackgroundDialog I => _instance ?? (_instance = new ConfigEditorBackgroundDialog().Load());
    }
}
