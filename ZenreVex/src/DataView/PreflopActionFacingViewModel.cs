using Common;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A preflop situation offered by the report filter, with whether it is selected.
    /// </summary>
    public class PreflopActionFacingViewModel : ObservableObject
    {
        public PreflopActionFacingViewModel(PreflopActionFacing action, bool isSelected)
        {
            Action = action;
            IsSelected = isSelected;
        }

        public PreflopActionFacing Action { get; }

        private bool isSelected;
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }
    }
}
