namespace ZenreVex.DataView
{
    /// <summary>
    /// The reports window's content (ReportsWindowViewModel): the chosen player, the report filter, the
    /// cash and tournament reports and the tournament win graphs.
    /// </summary>
    public partial class ReportsWindowView
    {
        public ReportsWindowView()
        {
            InitializeComponent();
        }
    }
}
