using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A preflop action row offered by the report filter, with whether it is selected.
    /// </summary>
    public class PreflopActionRowViewModel : ReportActionRowViewModel<PreflopActionRows>
    {
        public PreflopActionRowViewModel(PreflopActionRows row, bool isSelected) : base(row, isSelected)
        {
        }
    }
}
