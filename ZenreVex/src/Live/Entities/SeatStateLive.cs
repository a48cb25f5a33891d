namespace ZenreVex.Live.Entities
{
    /// <summary>
    /// A seat as it stands on the current street: its bet and the last action seen from it.
    /// </summary>
    public class SeatStateLive
    {
        public int SeatNmb;
        public double BetAmount;
        public ActionDataLive LastAction;
    }
}
