namespace ZenreVex.Common
{
    /// <summary>
    /// Which edges of a cell a border is drawn on.
    /// </summary>
    public enum BorderTypes
    {
        All,
        Outer,
        Inner,
        NoBoder,
        TopOnly,
        BottomOnly,
        LeftOnly,
        RightOnly
    }

    /// <summary>
    /// The direction a CollapsableHeaderedPanel collapses in.
    /// </summary>
    public enum CollapsingDirections
    {
        LeftToRight,
        RightToLeft
    }
}
