namespace ZenreVex.Hud
{
    /// <summary>
    /// Programs beside a poker client (table captions, tools) whose messages carry dynamic hand
    /// data.
    /// </summary>
    public enum SideSoftware
    {
        StarsHelper,
        SessionLord,
        StarsCaption,
        TableOptimizer,
        PartyCaption,
        IPokerTools,
        PacificCaption,
        PacificCaption2,
        WPNTools,
        MPNTools,
        FullTiltCaption
    }
}
