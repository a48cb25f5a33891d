using Common;
using ZenreVex.Model;
using ZenreVex.DataModel;
using ZenreVex.DataView;

namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// A built report as the result tab shows it: the data and context the statistics views read.
    /// </summary>
    public class RangeReportResultViewModel : ObservableObject
    {
        public RangeReportResultViewModel(RangeReportResult result)
        {
            Result = result;
            var report = result.Header.Report;
            // Data is null for a result not yet loaded. The hands count is then 0 and IsLoaded
            // starts false.
            var data = result.Data?.Data;
            StatisticsViewData = new StatisticsViewData
            {
                GameTypeStatData = data,
                HandsCount = data?.HandsCount ?? 0,
                GameTypeOption = ConfigGameTypes.I.FindGameType(report.GameTypeOptionId),
                StatData = report.CustomFilter != null && data != null ? data.GetStatData(report.CustomFilter.Id) ?? new StatData() : null
            };
            StatisticsViewContext = new StatisticsViewContext
            {
                IsRangeResearchReport = true, IsRangeResearchSingleStatReport = IsCustomStatMode, RangeReseachReport = report,
                PopupProfile = report.CustomPopup != null ? new PopupProfile { Popup = report.CustomPopup } : report.PopupProfileId.GetEntity<PopupProfile>()
            };
            // Set on the field, so construction raises no change notification.
            isLoaded = data != null;
        }

        public RangeReportResult Result { get; }

        /// <summary>
        /// A custom filter report shows that one stat's popup.
        /// </summary>
        public bool IsCustomStatMode => Result.Header.Report.IsCustomFilterReport;

        public StatisticsViewData StatisticsViewData { get; }
        public StatisticsViewContext StatisticsViewContext { get; }

        private bool isLoaded;
        public bool IsLoaded
        {
            get => isLoaded;
            set
            {
                isLoaded = value;
                RaisePropertyChanged(nameof(IsLoaded));
            }
        }

        private bool isSelected;
        public bool IsSelected
        {
            get => isSelected;
            set
            {
                isSelected = value;
                RaisePropertyChanged(nameof(IsSelected));
            }
        }
    }
}
