/*
 * Formats a nickname length limit for display: an int 0 becomes "none", other ints their digits,
 * and non-int values pass through unchanged.
 */
using Common;
using System;

namespace ZenreVex.PopupHudEditor
{
    public class NicknameMaxLengthConverter : MarkupConverter
    {
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (!(value is int)) return value;
            if ((int) value == 0) return "none";
            return value.ToString();
        }
    }
}
