using System;
using Common;
using ProtoBuf;

namespace ZenreVex.Config
{
    /// <summary>
    /// How notes are drawn: font sizes and colours of text, dates, background and markers.
    /// </summary>
    [Serializable]
    [ProtoContract]
    [Config, ViewModel(typeof(ConfigNotesViewModel))]
    public class ConfigNotes : SingleFileObject<ConfigNotes>
    {
        private static ConfigNotes _instance;

        [ProtoMember(1, IsRequired = true)]
        public double NotesFontSize = 12;
        [ProtoMember(2)]
        public string NotesForeground = "#FF000000";
        [ProtoMember(3, IsRequired = true)]
        public double DateFontSize = 10;
        [ProtoMember(4)]
        public string DateForeground = "#7f7f7f";
        [ProtoMember(5)]
        public string Background = "#FFFFFFFF";
        [ProtoMember(6)]
        public string SeparatorBrush = "#7f7f7f";
        [ProtoMember(7)]
        public string StatNoteMarkerBrush = "#ff1616";

        public static ConfigNotes I => _instance ?? (_instance = new ConfigNotes().Load());
    }

    /// <summary>
    /// When the notes icon is shown: only after a showdown, and from a pot size in big blinds.
    /// </summary>
    [Serializable]
    [ProtoContract]
    [Config, AutoView, ViewModel(typeof(ConfigNotesIconViewModel))]
    public class ConfigNotesIcon : SingleFileObject<ConfigNotesIcon>
    {
        private static ConfigNotesIcon _instance;

        [ProtoMember(1)]
        public bool ToShowOnlyWithShowdown;
        [ProtoMember(2)]
        public double MinPotSizeToShowInBB;

        public static ConfigNotesIcon I => _instance ?? (_instance = new ConfigNotesIcon().Load());
    }
}
