using System.Windows.Controls;

namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// The range research screen of a RangeReportsViewModel: the saved reports beside the one open.
    /// </summary>
    public partial class RangeReportsView : UserControl
    {
        public RangeReportsView()
        {
            InitializeComponent();
        }
    }
}
