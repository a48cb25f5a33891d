using System.Windows;
using System.Windows.Controls;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// The range research screen of a RangeReportViewModel: the report's settings, its build and its
    /// result.
    /// </summary>
    public partial class RangeReportView : UserControl
    {
        public RangeReportView()
        {
            InitializeComponent();
        }

        private RangeReportViewModel ViewModel => (RangeReportViewModel)DataContext;

        private void ChooseCustomFilter(object sender, RoutedEventArgs e)
        {
            var filter = SearchMultiEntityDialogService.ShowFilterSearchDialog();
            if (filter != null)
                ViewModel.CustomFilterDialog.Entity = filter;
        }

        private void ClearCustomFilter(object sender, RoutedEventArgs e)
        {
            ViewModel.CustomFilterDialog.Entity = null;
        }

        private void ChooseCustomPopup(object sender, RoutedEventArgs e)
        {
            var profile = SearchMultiEntityDialogService.ShowSearchDialog<PopupProfile>();
            if (profile != null)
                ViewModel.CustomPopupDialog.Entity = profile.Popup;
        }

        private void ClearCustomPopup(object sender, RoutedEventArgs e)
        {
            ViewModel.CustomPopupDialog.Entity = null;
        }
    }
}
