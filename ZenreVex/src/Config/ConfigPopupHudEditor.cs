using System;
using Common;
using ProtoBuf;
using ZenreVex.PopupHudEditor;

namespace ZenreVex.Config
{
    /// <summary>
    /// Popup/HUD editor settings: its panels' widths and collapsed states, the last postflop
    /// diagram added and the hand history previewed in it.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class ConfigPopupHudEditor : SingleFileObject<ConfigPopupHudEditor>
    {
        private static ConfigPopupHudEditor _instance;

        [ProtoMember(1)]
        public double FiltersTreeWidth = double.NaN;
        [ProtoMember(2)]
        public double PropertiesPanelWidth = double.NaN;
        [ProtoMember(3)]
        public bool IsFiltersPanelCollapsed;
        [ProtoMember(4)]
        public bool IsPropertiesPanelCollapsed;
        [ProtoMember(5)]
        public PostflopDiagramDragInfo LastPostflopDiagramInfo = new PostflopDiagramDragInfo();
        [ProtoMember(6)]
        public string PreviewedHandHistory;

        public static ConfigPopupHudEditor I => _instance ?? (_instance = new ConfigPopupHudEditor().Load());
    }
}
