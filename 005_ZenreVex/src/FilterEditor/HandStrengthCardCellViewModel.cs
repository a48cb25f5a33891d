using Common;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// View model for one cell of a hand-strength card; ParentCard is the card holding it.
    /// </summary>
    public class HandStrengthCardCellViewModel : ViewModelBase<HandStrengthCardCell>
    {
        public HandStrengthCardCellViewModel(HandStrengthCardCell model, object parent) : base(model, true, parent)
        {
        }

        public HandStrengthCardViewModel ParentCard => Parent as HandStrengthCardViewModel;
    }
}
