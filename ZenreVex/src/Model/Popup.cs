using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using ProtoBuf;
using ProtoBuf.Meta;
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
        /// <summary>
        /// The tab title: the page's Name.
        /// </summary>
        public string Title { get => Name; set => Name = value; }

        public StatPage Clone() => global::Common.ProtoHelper.CloneByProto(this);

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
        [ProtoMember(6)]
        public DisplayOptions DisplayOptions;
        [ProtoMember(7)]
        public bool IsShownOnHero;
        [ProtoMember(8)]
        public bool ShouldBeShownIfStatisticsProhibited;
        /// <summary>
        /// Position and size on the page; a NaN size means the content's own size.
        /// </summary>
        [ProtoMember(9)]
        public RectValue Bounds;
        [ProtoMember(10)]
        public BorderOptions Border;

        public DisplayOptions GetOrCreateDisplayOptions() => DisplayOptions ?? (DisplayOptions = new DisplayOptions());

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
        [ProtoMember(2)]
        public int ColumnCount;
        [ProtoMember(3)]
        public int RowCount;

        public StatsTable()
        {
        }

        public StatsTable(int columnCount, int rowCount)
        {
            ColumnCount = columnCount;
            RowCount = rowCount;
        }

        public StatsTable(int columnCount, int rowCount, IEnumerable<StatsTableCell> cells) : this(columnCount, rowCount)
        {
            Cells = cells.ToList();
        }

        /// <summary>
        /// Puts the cell in place of the one at its column and row.
        /// </summary>
        public void ReplaceCell(StatsTableCell cell)
        {
            Cells.RemoveAll(x => x.Column == cell.Column && x.Row == cell.Row);
            Cells.Add(cell);
        }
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
        [ProtoMember(14)]
        public DisplayOptions DisplayOptions;
        [ProtoMember(5)]
        public int ColumnSpan = 1;
        [ProtoMember(6)]
        public int RowSpan = 1;
        [ProtoMember(7)]
        public Templatable<CellBackground> Background;
        [ProtoMember(8)]
        public Templatable<BorderOptions> Border;
        [ProtoMember(9)]
        public SerializableThickness BorderThickness = new SerializableThickness();
        [ProtoMember(10)]
        public SerializableThickness Padding = new SerializableThickness(2);
        [ProtoMember(11)]
        public HorizontalAlignmentValue HorizontalAlignment;
        [ProtoMember(12)]
        public VerticalAlignmentValue VerticalAlignment;
        [ProtoMember(13)]
        public bool ShowOnlyOnHero;

        /// <summary>
        /// A new cell with the default settings.
        /// </summary>
        public static StatsTableCell Default => new StatsTableCell();

        public StatsTableCell()
        {
        }

        public StatsTableCell(int column, int row, ProtoObject content)
        {
            Column = column;
            Row = row;
            Content = content;
        }

        public DisplayOptions GetOrCreateDisplayOptions() => DisplayOptions ?? (DisplayOptions = new DisplayOptions());

        public bool IsTextual => Content is TextCellContent;

        public TextCellContent TextContent => Content as TextCellContent;
    }

    /// <summary>
    /// A WPF rectangle kept as four numbers, so the saved model names no WPF type.
    /// </summary>
    [ProtoContract]
    public struct RectValue
    {
        [ProtoMember(1)]
        public double X;
        [ProtoMember(2)]
        public double Y;
        [ProtoMember(3)]
        public double Width;
        [ProtoMember(4)]
        public double Height;

        public Rect Rounded() => ((Rect)this).Rounded();

        public static implicit operator Rect(RectValue value) => new Rect(value.X, value.Y, value.Width, value.Height);
        public static implicit operator RectValue(Rect value) => new RectValue { X = value.X, Y = value.Y, Width = value.Width, Height = value.Height };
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
        [ProtoMember(5)]
        public List<ColorRange> ColorRanges;
        [ProtoMember(6)]
        public int ColorRangesDependancyId;
        [ProtoMember(7)]
        public bool IsPopupAssigned;
        [ProtoMember(8)]
        public int AssignedPopupId;
        /// <summary>
        /// The template FontOptions came from; 0 for a custom font.
        /// </summary>
        [ProtoMember(9)]
        public int FontTemplateId;

        public TextCellContent()
        {
        }

        public TextCellContent(string text)
        {
            Text = text;
        }

        /// <summary>
        /// The font as the editor edits it (FontOptions holds its value).
        /// </summary>
        public Templatable<FontOptions> TemplatableFontOptions
        {
            get => FontOptions == null ? null : new Templatable<FontOptions>(FontOptions) { TemplateId = FontTemplateId };
            set { FontOptions = value?.Value; FontTemplateId = value?.TemplateId ?? 0; }
        }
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
        /// <summary>
        /// The template FontOptions came from; 0 for a custom font.
        /// </summary>
        [ProtoMember(11)]
        public int FontTemplateId;

        /// <summary>
        /// The font as the editor edits it (FontOptions holds its value).
        /// </summary>
        public Templatable<FontOptions> TemplatableFontOptions
        {
            get => FontOptions == null ? null : new Templatable<FontOptions>(FontOptions) { TemplateId = FontTemplateId };
            set { FontOptions = value?.Value; FontTemplateId = value?.TemplateId ?? 0; }
        }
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

    /// <summary>
    /// A cell showing a value of the player or hand itself (nickname, stack...) rather than a stat.
    /// </summary>
    [ProtoContract]
    [ProtoInclude(100, typeof(NicknameCellContent))]
    [ProtoInclude(101, typeof(CashWinRateCellContent))]
    [ProtoInclude(102, typeof(StacksizeCellContent))]
    [ProtoInclude(103, typeof(EffStacksizeCellContent))]
    [ProtoInclude(104, typeof(EffStacksizeVsHeroCellContent))]
    public class SystemStatCellContent : ProtoObject
    {
        [ProtoMember(1)]
        public FontOptions FontOptions;
        [ProtoMember(2)]
        public HorizontalAlignmentValue HorizontalAlignment;
        [ProtoMember(3)]
        public VerticalAlignmentValue VerticalAlignment;
        [ProtoMember(4)]
        public List<ColorRange> ColorRanges;
        [ProtoMember(5)]
        public int ColorRangesDependancyId;
        [ProtoMember(6)]
        public bool IsPopupAssigned;
        [ProtoMember(7)]
        public int AssignedPopupId;
        /// <summary>
        /// The template FontOptions came from; 0 for a custom font.
        /// </summary>
        [ProtoMember(8)]
        public int FontTemplateId;

        /// <summary>
        /// The font as the editor edits it (FontOptions holds its value).
        /// </summary>
        public Templatable<FontOptions> TemplatableFontOptions
        {
            get => FontOptions == null ? null : new Templatable<FontOptions>(FontOptions) { TemplateId = FontTemplateId };
            set { FontOptions = value?.Value; FontTemplateId = value?.TemplateId ?? 0; }
        }
    }

    [ProtoContract]
    public class NicknameCellContent : SystemStatCellContent
    {
    }

    [ProtoContract]
    public class CashWinRateCellContent : SystemStatCellContent
    {
    }

    [ProtoContract]
    public class StacksizeCellContent : SystemStatCellContent
    {
    }

    [ProtoContract]
    public class EffStacksizeCellContent : SystemStatCellContent
    {
    }

    [ProtoContract]
    public class EffStacksizeVsHeroCellContent : SystemStatCellContent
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

        public BadgeCellContent()
        {
        }

        public BadgeCellContent(Badge badge)
        {
            Badge = badge;
        }
    }

    [ProtoContract]
    public class HandsCounterCellContent : ProtoObject
    {
        /// <summary>
        /// The filter whose hands are counted.
        /// </summary>
        [ProtoMember(1)]
        public int FilterId;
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
        [ProtoMember(7)]
        public bool DivideValuesByWtsd;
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
