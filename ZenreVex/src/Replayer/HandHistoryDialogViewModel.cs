using System;
using System.Windows.Input;
using Common;
using ZenreVex.Common;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// Dialog for pasting a hand history to replay; OK hands back the entered text.
    /// </summary>
    public class HandHistoryDialogViewModel : ObservableObject, IDialogViewModel<string>
    {
        private string handHistory;
        public string HandHistory
        {
            get => handHistory;
            set
            {
                handHistory = value;
                RaisePropertyChanged("HandHistory");
            }
        }

        public HandHistoryDialogViewModel()
        {
            OkCommand = new RelayCommand(() => DialogSuccess?.Invoke());
            CancelCommand = new RelayCommand(() => DialogCanceled?.Invoke());
        }

        public event Action DialogCanceled;
        public event Action DialogSuccess;

        public ICommand OkCommand { get; }
        public ICommand CancelCommand { get; }

        public string DialogResult => HandHistory;
    }
}
