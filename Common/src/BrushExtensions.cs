using System.Windows.Media;

namespace Common
{
    public static class BrushExtensions
    {
        /// <summary>
        /// A frozen brush of the colour text ("#AARRGGBB", "#RRGGBB" or a colour name).
        /// </summary>
        public static SolidColorBrush ToBrush(this string color)
        {
            var brush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(color));
            brush.Freeze();
            return brush;
        }
    }
}
