namespace ZenreVex.Poker
{
    /// <summary>
    /// What a player faced at his first voluntary preflop action; stored in 4 bits.
    /// </summary>
    public enum PreflopActionFacing
    {
        Other,
        Unopened,
        Limpers,
        Raise,
        ThreeBet,
        FourBetPlus
    }
}
