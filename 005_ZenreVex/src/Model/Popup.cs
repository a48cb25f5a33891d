using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// A popup or HUD layout: its pages of stat items.
    /// </summary>
    [ProtoContract]
    public class Popup : ProtoObject
    {
        [ProtoMember(1)]
        public List<StatPage> StatPages = new List<StatPage>();

        public IEnumerable<StatPageItem> GetAllStatPageItems()
        {
            return StatPages.SelectMany(x => x.StatPageItems);
        }

        public IEnumerable<StatsTableCell> GetAllCells()
        {
            return GetAllStatPageItems().Select(x => x.Content).OfType<StatsTable>().SelectMany(x => x.Cells);
        }
    }

    [ProtoContract]
    public class StatPage : MultiEntity
    {
        [ProtoMember(1)]
        public List<StatPageItem> StatPageItems = new List<StatPageItem>();
    }

    /// <summary>
    /// An element placed on a stat page at Row and Column: a stats table or another content.
    /// </summary>
    [ProtoContract]
    public class StatPageItem : ProtoObject
    {
        [ProtoMember(1)]
        public int Row;
        [ProtoMember(2)]
        public int Column;
        [ProtoMember(3)]
        public ProtoObject Content;
        [ProtoMember(4)]
        public bool IsDisplayOptionsHidden;
    }

    [ProtoContract]
    public class StatsTable : ProtoObject
    {
        [ProtoMember(1)]
        public List<StatsTableCell> Cells = new List<StatsTableCell>();
    }

    [ProtoContract]
    public class StatsTableCell
    {
        [ProtoMember(1)]
        public int Row;
        [ProtoMember(2)]
        public int Column;
        [ProtoMember(3)]
        public ProtoObject Content;
        [ProtoMember(4)]
        public bool IsDisplayOptionsHidden;
    }

    [ProtoContract]
    public class TextCellContent : ProtoObject
    {
    }

    [ProtoContract]
    public class StatCellContent : ProtoObject
    {
    }

    [ProtoContract]
    public class SystemStatCellContent : ProtoObject
    {
    }

    [ProtoContract]
    public class NotesIconCellContent : ProtoObject
    {
    }

    [ProtoContract]
    public class BadgeCellContent : ProtoObject
    {
    }

    [ProtoContract]
    public class HandsCounterCellContent : ProtoObject
    {
    }

    [ProtoContract]
    public class PostflopDiagramCellContent : ProtoObject
    {
    }

    [ProtoContract]
    public class NotesContainer : ProtoObject
    {
    }

    [ProtoContract]
    public class HandsContainer : ProtoObject
    {
    }

    [ProtoContract]
    public class PreflopDiagramOptions : ProtoObject
    {
    }
}
