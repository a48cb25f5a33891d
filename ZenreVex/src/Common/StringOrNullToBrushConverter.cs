using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace ZenreVex.Common
{
    /// <summary>
    /// Converts a brush string such as "#FF0000" to a Brush; null or empty gives no brush.
    /// </summary>
    public class StringOrNullToBrushConverter : IValueConverter
    {
        private static readonly BrushConverter BrushConverter = new BrushConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.IsNullOrEmpty(value as string) ? null : BrushConverter.ConvertFromString((string)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value?.ToString();
        }
    }
}
