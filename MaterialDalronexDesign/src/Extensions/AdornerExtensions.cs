using System.Linq;
using System.Windows;
using System.Windows.Documents;

namespace MaterialDalronexDesign.Extensions
{
    public static class AdornerExtensions
    {
        /// <summary>
        /// Returns null when there is no layer, no adorners, or no adorner whose exact type is T.
        /// </summary>
        public static T GetAdorner<T>(this UIElement el) where T : Adorner
        {
            AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(el);
            if (adornerLayer == null) return null;

            Adorner[] adorners = adornerLayer.GetAdorners(el);
            if (adorners == null) return null;

            return (T)adorners.FirstOrDefault(x => x.GetType() == typeof(T));
        }
    }
}
