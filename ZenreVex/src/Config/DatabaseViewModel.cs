using Common;

namespace ZenreVex.Config
{
    /// <summary>
    /// A database of the bundled server as listed on the databases page: its name and size.
    /// </summary>
    public class DatabaseViewModel : ObservableObject
    {
        private string name;
        private bool isInEditMode;

        public DatabaseViewModel(string name, string size = null)
        {
            this.name = name;
            Size = size;
        }

        public string Name
        {
            get { return name; }
            set { name = value; RaisePropertyChanged("Name"); }
        }

        public string Size { get; }

        public bool IsInEditMode
        {
            get { return isInEditMode; }
            set { isInEditMode = value; RaisePropertyChanged("IsInEditMode"); }
        }
    }
}
