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

        /// <summary>
        /// Enter ends the editing of a new database's name, which creates the database.
        /// </summary>
        private void OnNameKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Enter)
                ((DatabaseViewModel)((System.Windows.FrameworkElement)sender).DataContext).IsInEditMode = false;
        }
    }
}
