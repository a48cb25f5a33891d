namespace ZenreVex.Poker
{
    /// <summary>
    /// A player's preflop actions as a stamp of up to three moves (F, C, R, X); stored in 5 bits.
    /// </summary>
    public enum PreflopActionRows
    {
        None,
        F, C, CF, CC, CR, CCF, CCC, CCR, CRF, CRC, CRR,
        R, RF, RC, RR, RCF, RCC, RCR, RRF, RRC, RRR,
        X
    }

    /// <summary>
    /// A player's actions on a postflop street as a stamp of up to three moves (F, C, R, X, B);
    /// stored in 6 bits.
    /// </summary>
    public enum PostflopActionRows
    {
        None,
        F, C, CF, CC, CR, CCF, CCC, CCR, CRF, CRC, CRR,
        R, RF, RC, RR, RCF, RCC, RCR, RRF, RRC, RRR,
        X, XF, XC, XR, XCF, XCC, XCR, XRF, XRC, XRR,
        B, BF, BC, BR, BCF, BCC, BCR, BRF, BRC, BRR
    }
}
