/*
 * Pushes an element's rendered size into an attached observer object. Assigning a non-null
 * observer hooks SizeChanged, and each resize copies ActualHeight and ActualWidth into it, so the
 * observer gets no values until the first size change.
 */
using System.Windows;
using System.Windows.Media.Effects;

namespace ZenreVex.Common
{
	public class ActualSizeHelper
	{
		public static readonly DependencyProperty ActualSizeObserverProperty =
			DependencyProperty.RegisterAttached("ActualSizeObserver", typeof(IActualSizeObserver), typeof(ActualSizeHelper),
				new PropertyMetadata(null, OnActualSizeObserverChanged));

		public static IActualSizeObserver GetActualSizeObserver(DependencyObject obj)
		{
			return (IActualSizeObserver)obj.GetValue(ActualSizeObserverProperty);
		}

		public static void SetActualSizeObserver(DependencyObject obj, IActualSizeObserver value)
		{
			obj.SetValue(ActualSizeObserverProperty, value);
		}

		private static void OnActualSizeObserverChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var obj = d as FrameworkElement;
			var observer = GetActualSizeObserver(d);
			if (observer != null)
			{
				// The handler captures this observer instance, and each non-null assignment adds
				// one more handler.
				obj.SizeChanged += (s, e1) =>
				{
					observer.ActualHeight = obj.ActualHeight;
					observer.ActualWidth = obj.ActualWidth;
				};
			}
		}
	}
}
