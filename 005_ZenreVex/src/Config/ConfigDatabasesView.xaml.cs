namespace ZenreVex.Config
{
    /// <summary>
    /// Interaction logic for ConfigDatabasesView.xaml
    /// </summary>
    public partial class ConfigDatabasesView
    {
        public ConfigDatabasesView()
        {
            InitializeComponent();
        }
    }
}
