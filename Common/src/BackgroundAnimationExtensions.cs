using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Common
{
    public static class BackgroundAnimationExtensions
    {
        /// <summary>
        /// Fades the background of a Control, Panel or Border to the brush; between two solid colours the
        /// colour is animated, any other brush is set at once.
        /// </summary>
        public static void AnimateBackground(this UIElement el, Brush to, int durationMs)
        {
            var property = el is Control ? Control.BackgroundProperty
                : el is Panel ? Panel.BackgroundProperty
                : el is Border ? Border.BackgroundProperty : null;
            if (property == null)
                return;
            if (el.GetValue(property) is SolidColorBrush from && to is SolidColorBrush target)
            {
                var brush = new SolidColorBrush(from.Color);
                el.SetValue(property, brush);
                brush.BeginAnimation(SolidColorBrush.ColorProperty, new ColorAnimation(target.Color, new Duration(System.TimeSpan.FromMilliseconds(durationMs))));
            }
            else
                el.SetValue(property, to);
        }
    }
}
