/*
 * Wraps a single FiltersMaintainaceViewModel in a bindable property that raises a change
 * notification whenever it is replaced.
 */
using Common;

namespace ZenreVex.Config
{
    public class ConfigMaintainanceViewModel : ObservableObject
    {
        private FiltersMaintainaceViewModel filtersMaintainance;
        public FiltersMaintainaceViewModel FiltersMaintainance
        {
            get
            {
                return filtersMaintainance;
            }
            set
            {
                filtersMaintainance = value;
                RaisePropertyChanged(nameof(FiltersMaintainance));
            }
        }
    }
}
