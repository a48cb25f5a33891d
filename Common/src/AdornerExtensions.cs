/*
 * Extension methods that find, add and remove adorners on an element through the AdornerLayer
 * found above it in the visual tree. Each method first looks up that layer and quietly does
 * nothing, or returns null, when no layer exists, for example before the element is placed in a
 * window.
 */
using System;
using System.Windows;
using System.Linq;
using System.Windows.Documents;

namespace Common
{
    public static class AdornerExtensions
    {
        public static void RemoveAdornersByType(this UIElement el, Type adornerType)
        {
            AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(el);
            if (adornerLayer == null)
                return;

            Adorner[] adorners = adornerLayer.GetAdorners(el);
            if (adorners == null)
                return;

            // Matching uses the exact runtime type, so adorners of a subclass of adornerType are
            // left in place.
            foreach (Adorner adorner in adorners.Where(a => a.GetType() == adornerType))
            {
                adornerLayer.Remove(adorner);
            }
        }

        public static void AddAdorner(this UIElement el, Adorner adorner)
        {
            AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(el);
            if (adornerLayer == null) return;
            adornerLayer.Add(adorner);
        }

        public static T GetAdorner<T>(this UIElement el) where T : Adorner
        {
            AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(el);
            if (adornerLayer == null) return null;

            Adorner[] adorners = adornerLayer.GetAdorners(el);
            if (adorners == null) return null;

            return (T)adorners.FirstOrDefault(x => x.GetType() == typeof(T));
        }

        /// <summary>
        /// Returns null, not an empty sequence, when there is no layer or no adorners; it returns
        /// an empty list only when adorners exist but none is exactly T.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<T> GetAdorners<T>(this UIElement el) where T : Adorner
        {
            AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(el);
            if (adornerLayer == null) return null;

            Adorner[] adorners = adornerLayer.GetAdorners(el);
            if (adorners == null) return null;

            return adorners.Where(x => x.GetType() == typeof(T)).Select(x => (T)(object)x).ToList();
        }
    }
}
