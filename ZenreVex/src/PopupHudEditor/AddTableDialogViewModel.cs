using System.Windows.Input;
using Common;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Dialog that adds a table of the chosen column and row counts to its owner.
    /// </summary>
    public class AddTableDialogViewModel : ObservableObject
    {
        private int _columns = 2;
        private int _rows = 2;

        public AddTableDialogViewModel(IAddTable owner)
        {
            AddCommand = new RelayCommand(() => owner.AddTable(Columns, Rows), () => Columns > 0 && Rows > 0);
        }

        public int Columns
        {
            get => _columns;
            set { _columns = value; RaisePropertyChanged(nameof(Columns)); }
        }

        public int Rows
        {
            get => _rows;
            set { _rows = value; RaisePropertyChanged(nameof(Rows)); }
        }

        public ICommand AddCommand { get; }
    }
}
