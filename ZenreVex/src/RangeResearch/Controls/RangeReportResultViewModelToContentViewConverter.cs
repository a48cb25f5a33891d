/*
 * Turns a multi-binding into the content view for a range report result. values[2] is a flag: when
 * it is false the result is null, and when it is true values[3] supplies the result view model. In
 * custom stat mode the view is a preflop or postflop stat popup, chosen by the report's custom
 * filter, given a margin and wrapped in a border. Otherwise the view model's statistics data and
 * context go to StatisticsViewDataConveter. Conversion runs one way only.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.DataView;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace ZenreVex.RangeResearch.Controls
{
    public class RangeReportResultViewModelToContentViewConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var statsViewData = (StatisticsViewData)values[0];
            var statsContext = (StatisticsViewContext)values[1];

            if ((bool)values[2])
            {
                var resultVm = (RangeReportResultViewModel)values[3];

                if (resultVm.IsCustomStatMode)
                {
                    // The popup views need their statistics loaded already, so a missing StatData
                    // throws rather than building an empty popup.
                    if (resultVm.StatisticsViewData.StatData == null)
                        throw new InvalidOperationException("resultVm.StatisticsViewData.StatData should be filled until building report result view");

                    return resultVm.Result.Header.Report.CustomFilter.IsPreflopFilter()
                        ? new PreflopStatPopupView(0, resultVm.StatisticsViewData, resultVm.StatisticsViewContext, resultVm.Result.Header.Report.CustomFilter).WithMargin(20, 20, 0, 0).PackIntoBorder(color: "#353535", thickness: 3)
                        : new PostflopStatPopupView(0, resultVm.StatisticsViewData, resultVm.StatisticsViewContext, resultVm.Result.Header.Report.CustomFilter).WithMargin(20, 20, 0, 0).PackIntoBorder(color: "#353535", thickness: 3);
                }
                else
                {
                    return new StatisticsViewDataConveter().Convert(new object []{ resultVm.StatisticsViewData, resultVm.StatisticsViewContext }, null, null, null);
                }                
            }

            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }    
}
