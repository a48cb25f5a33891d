namespace ZenreVex.DataView
{
    /// <summary>
    /// The sessions window's content (SessionsWindowViewModel): the chosen player, cash or tournament
    /// sessions, the date range and the sessions list.
    /// </summary>
    public partial class SessionsWindowView
    {
        public SessionsWindowView()
        {
            InitializeComponent();
        }
    }
}
