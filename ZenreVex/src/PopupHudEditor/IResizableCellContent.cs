/*
 * Cell content exposing resize and highlight bounds plus a parent StatsTableCellViewModel,
 * settable by property or SetParentCell.
 */
using ZenreVex.Common;

namespace ZenreVex.PopupHudEditor
{
    public interface IResizableCellContent
    {
        RectViewModel ResizingContainerBounds { get; set; }
        StatsTableCellViewModel ParentCell { get; set; }

        RectViewModel HighlightingRectBounds { get; set; }

        void SetParentCell(StatsTableCellViewModel cell);
    }
}
