using ZenreVex.Common;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A report's rows (ReportViewModel) in a grid whose title column sorts with the report's sorter; a
    /// double-clicked row's hands open in the hands tabs window.
    /// </summary>
    public partial class ReportView
    {
        public ReportView()
        {
            InitializeComponent();
            DataContextChanged += (s, e) => DataGridHelper.SetCustomSorter(TitleColumn, (DataContext as ReportViewModel)?.Sorter);
        }
    }
}
