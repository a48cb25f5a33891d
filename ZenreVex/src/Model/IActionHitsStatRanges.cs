namespace ZenreVex.Model
{
    /// <summary>
    /// Tells whether the player of a filter action meets the action's stat ranges.
    /// </summary>
    public interface IActionHitsStatRanges
    {
    }
}
