using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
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
        [ProtoMember(2)]
        public string Background = "#323232";
        [ProtoMember(3)]
        public PopupTabsPlacement TabsPlacement;
        [ProtoMember(4)]
        public bool IsSmallerTabsSize;

        public IEnumerable<StatPageItem> GetAllStatPageItems()
        {
            return StatPages.SelectMany(x => x.StatPageItems);
        }

        public IEnumerable<StatsTableCell> GetAllCells()
        {
            return GetAllStatPageItems().Select(x => x.Content).OfType<StatsTable>().SelectMany(x => x.Cells);
        }
    }

    public enum PopupTabsPlacement
    {
        TopLeft,
        BottomLeft,
        LeftTop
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
        /// <summary>
        /// Keys the item's HUD position, kept across saves.
        /// </summary>
        [ProtoMember(5)]
        public Guid IdInPage = Guid.NewGuid();
        public DisplayOptions DisplayOptions;
        [ProtoMember(7)]
        public bool IsShownOnHero;
        [ProtoMember(8)]
        public bool ShouldBeShownIfStatisticsProhibited;

        /// <summary>
        /// The filter whose stat the item shows; null when its content is not a filter's stat.
        /// </summary>
        public int? ContentFilterId => (Content as StatCellContent<Filter>)?.EntityId;

        public bool ShowOnHero() => IsShownOnHero;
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
        public DisplayOptions DisplayOptions;
    }

    /// <summary>
    /// A WPF horizontal alignment kept as its number, so the saved model names no WPF type.
    /// </summary>
    [ProtoContract]
    public struct HorizontalAlignmentValue
    {
        [ProtoMember(1)]
        public int Value;

        public static implicit operator HorizontalAlignment(HorizontalAlignmentValue value) => (HorizontalAlignment)value.Value;
        public static implicit operator HorizontalAlignmentValue(HorizontalAlignment value) => new HorizontalAlignmentValue { Value = (int)value };
    }

    /// <summary>
    /// A WPF vertical alignment kept as its number, so the saved model names no WPF type.
    /// </summary>
    [ProtoContract]
    public struct VerticalAlignmentValue
    {
        [ProtoMember(1)]
        public int Value;

        public static implicit operator VerticalAlignment(VerticalAlignmentValue value) => (VerticalAlignment)value.Value;
        public static implicit operator VerticalAlignmentValue(VerticalAlignment value) => new VerticalAlignmentValue { Value = (int)value };
    }

    [ProtoContract]
    public class TextCellContent : ProtoObject
    {
        [ProtoMember(1)]
        public string Text;
        [ProtoMember(2)]
        public FontOptions FontOptions;
        [ProtoMember(3)]
        public HorizontalAlignmentValue HorizontalAlignment;
        [ProtoMember(4)]
        public VerticalAlignmentValue VerticalAlignment;
    }

    /// <summary>
    /// A cell showing the stat of a filter (or, in StatCellContent&lt;T&gt;, of another entity) by
    /// its id, with its font, colour ranges, vs-hero options and assigned popup.
    /// </summary>
    [ProtoContract]
    [ProtoInclude(100, typeof(StatCellContent<Filter>))]
    [ProtoInclude(101, typeof(StatCellContent<ExpressionStat>))]
    public class StatCellContent : ProtoObject
    {
        [ProtoMember(1)]
        public int EntityId;
        [ProtoMember(2)]
        public FontOptions FontOptions;
        [ProtoMember(3)]
        public HorizontalAlignmentValue HorizontalAlignment;
        [ProtoMember(4)]
        public VerticalAlignmentValue VerticalAlignment;
        [ProtoMember(5)]
        public List<ColorRange> ColorRanges;
        /// <summary>
        /// The filter whose stat picks the colour; 0 for the cell's own stat.
        /// </summary>
        [ProtoMember(6)]
        public int ColorRangesDependancyId;
        [ProtoMember(7)]
        public bool DoNotShowVsHeroStatInScopes;
        [ProtoMember(8)]
        public bool DoNotSubstituteByVsHeroStat;
        [ProtoMember(9)]
        public bool IsPopupAssigned;
        [ProtoMember(10)]
        public int AssignedPopupId;
    }

    [ProtoContract]
    public class StatCellContent<T> : StatCellContent where T : MultiEntity
    {
        public StatCellContent()
        {
        }

        public StatCellContent(T entity)
        {
            EntityId = entity.Id;
        }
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
        [ProtoMember(1)]
        public Badge Badge;
        [ProtoMember(2)]
        public bool IsPopupAssigned;
        [ProtoMember(3)]
        public int AssignedPopupId;
    }

    [ProtoContract]
    public class HandsCounterCellContent : ProtoObject
    {
    }

    [ProtoContract]
    public class PostflopDiagramCellContent : ProtoObject
    {
        [ProtoMember(1)]
        public int FilterId;
        [ProtoMember(2)]
        public bool IsVertical;
        [ProtoMember(3)]
        public bool ShowPercents;
        [ProtoMember(4)]
        public bool ShowHandsCount;
        [ProtoMember(5)]
        public bool ShowWeakHandsPercent;
        [ProtoMember(6)]
        public bool IndicatorsHasEqualSizes;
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
        [ProtoMember(1)]
        public int FilterId;
        [ProtoMember(2)]
        public int SizeId;
    }
}
