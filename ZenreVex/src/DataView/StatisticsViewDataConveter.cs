using System;
using System.Globalization;
using System.Windows.Data;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Shows statistics (values: StatisticsViewData, StatisticsViewContext) in the popup of the
    /// context's popup profile, its stat pages as tabs; nothing without a profile.
    /// </summary>
    public class StatisticsViewDataConveter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var data = (StatisticsViewData)values[0];
            var context = (StatisticsViewContext)values[1];
            return context.PopupProfile == null ? null : ManualTreeHelper.BuildVisualTree(null, new MainPopupLogical(data, context, context.PopupProfile));
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
