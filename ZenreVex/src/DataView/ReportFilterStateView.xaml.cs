namespace ZenreVex.DataView
{
    /// <summary>
    /// The report filter (ReportFilterStateViewModel): its conditions as removable tags, the editor in
    /// a popup, the filter files and the recent filters.
    /// </summary>
    public partial class ReportFilterStateView
    {
        public ReportFilterStateView()
        {
            InitializeComponent();
        }
    }
}
