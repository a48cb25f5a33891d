using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A postflop action row offered by the report filter, with whether it is selected.
    /// </summary>
    public class PostflopActionRowViewModel : ReportActionRowViewModel<PostflopActionRows>
    {
        public PostflopActionRowViewModel(PostflopActionRows row, bool isSelected) : base(row, isSelected)
        {
        }
    }
}
