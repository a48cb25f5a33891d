/*
 * Row data for a hand in a tab; Hand reads through HandViewProps, so that must be set first.
 */
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
    public class HandInTabsData
    {
        public HandViewProps HandViewProps { get; set; }
        public Hand Hand => HandViewProps.Hand;
        public double NetWon { get; set; }
        public double EvNetWon { get; set; }
        public string Heroname { get; set; }
    }
}
