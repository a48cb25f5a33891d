using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// An action row of a street offered by the report filter, with whether it is selected.
    /// </summary>
    public abstract class ReportActionRowViewModel<TRow> : ObservableObject, IFilterActionRowViewModel
    {
        protected ReportActionRowViewModel(TRow row, bool isSelected)
        {
            Row = row;
            IsSelected = isSelected;
            Actions = ActionRowsHelper.ActionStampToActionTypes(row.ToString()).Select(x => x.ToString()).ToList();
        }

        public TRow Row { get; }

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
