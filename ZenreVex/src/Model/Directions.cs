namespace ZenreVex.Model
{
    /// <summary>
    /// A side of a rectangle, e.g. the side of a table being dragged.
    /// </summary>
    public enum Directions
    {
        Left,
        Top,
        Right,
        Bottom
    }
}
