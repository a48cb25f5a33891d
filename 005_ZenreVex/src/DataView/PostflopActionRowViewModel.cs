using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A postflop action row offered by the report filter, with whether it is selected.
    /// </summary>
    public class PostflopActionRowViewModel : ObservableObject, IFilterActionRowViewModel
    {
        public PostflopActionRowViewModel(PostflopActionRows row, bool isSelected)
        {
            Row = row;
            IsSelected = isSelected;
            Actions = ActionRowsHelper.ActionStampToActionTypes(row.ToString()).Select(x => x.ToString()).ToList();
        }

        public PostflopActionRows Row { get; }

        public List<string> Actions { get; }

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
