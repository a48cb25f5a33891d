using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Common;
using ZenreVex.Model;

namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// The range research screen: the saved reports and the one open, with its stored result.
    /// </summary>
    public class RangeReportsViewModel : ObservableObject
    {
        private RangeReportViewModel report;

        public RangeReportsViewModel()
        {
            NewReportCommand = new RelayCommand(() =>
            {
                var created = new RangeReport { Name = "New report" }.SaveEntity();
                RaisePropertyChanged(nameof(Reports));
                SelectedReport = created;
            });
        }

        public List<RangeReport> Reports => Workflow.GetOrThrow<Repository<RangeReport>>().ListObjects.ToList();

        public RangeReport SelectedReport
        {
            get => report?.Model;
            set
            {
                Report = value == null ? null : new RangeReportViewModel(value);
                RaisePropertyChanged(nameof(SelectedReport));
            }
        }

        public RangeReportViewModel Report
        {
            get => report;
            private set
            {
                report = value;
                RaisePropertyChanged(nameof(Report));
            }
        }

        public ICommand NewReportCommand { get; }
    }
}
