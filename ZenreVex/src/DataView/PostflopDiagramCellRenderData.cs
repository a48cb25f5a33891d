/*
 * Holds the data for one postflop diagram cell and has no behavior. This covers its size and
 * horizontal start relative to the diagram, the filter group it shows, and the hands-count,
 * percent, color and orientation settings that a renderer reads.
 */
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Poker;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.DataView
{
    public class PostflopDiagramCellRenderData
    {
        public double RelativeWidth;
        public double RelativeHeight;
        public double RelativeStartPointX;

        public int FilterGroupId;
        public FilterGroup FilterGroup;

        // HandsCount
        public int HandsCount;
        public bool ShowHandsCount;
        public double HandsCountFontSize;
        public string HandsCountForeground;

        // Background color
        public string Background;

        // Vertical / Horizontal
        public bool IsVertical;
        public bool IndicatorsHasEqualSizes;

        public bool ShowPercents;
        public int Percents;
    }
}
