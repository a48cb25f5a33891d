namespace Common
{
    /// <summary>
    /// Units in which amounts are shown: chips, big blinds or a currency.
    /// </summary>
    public enum AmountUnits
    {
        Chip,
        BigBlind,
        Dollar,
        EUR,
        GBP
    }
}
