namespace ZenreVex.Poker
{
    /// <summary>
    /// Only two stages, so postflop streets are not told apart.
    /// </summary>
    public enum HandStage
    {
        Preflop,
        Postflop
    }
}
