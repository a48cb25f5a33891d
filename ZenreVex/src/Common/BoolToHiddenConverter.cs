/*
 * Returns Visibility.Visible for true and Visibility.Hidden for false, so a hidden element keeps
 * its layout space.
 */
using Common;
using MaterialDalronexDesign;
using System;
using System.Globalization;
using System.Windows;

namespace ZenreVex.Common
{
    public class BoolToHiddenConverter : MarkupConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (bool)value ? Visibility.Visible : Visibility.Hidden;
        }
    }
}
