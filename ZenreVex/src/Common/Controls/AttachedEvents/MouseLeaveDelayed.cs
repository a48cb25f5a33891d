using System;
using System.Windows;
using System.Windows.Threading;

namespace ZenreVex.Common.Controls.AttachedEvents
{
	/// <summary>
	/// Attached event raised when the mouse has left an element and stayed away for 300 ms; coming
	/// back within the delay cancels it.
	/// </summary>
	public static class MouseLeaveDelayed
	{
		public static readonly RoutedEvent MouseLeaveDelayedEvent = EventManager.RegisterRoutedEvent(
			"MouseLeaveDelayed", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(MouseLeaveDelayed));

		private const int DelayMs = 300;

		private static readonly DependencyProperty TimerProperty = DependencyProperty.RegisterAttached(
			"Timer", typeof(DispatcherTimer), typeof(MouseLeaveDelayed), new PropertyMetadata(null));

		public static void AddMouseLeaveDelayedHandler(UIElement element, RoutedEventHandler handler)
		{
			// The mouse handlers are attached with the first subscriber only.
			if (element.GetValue(TimerProperty) == null)
			{
				var timer = new DispatcherTimer(DispatcherPriority.Input, element.Dispatcher) { Interval = TimeSpan.FromMilliseconds(DelayMs) };
				timer.Tick += (s, e) =>
				{
					timer.Stop();
					if (!element.IsMouseOver)
						element.RaiseEvent(new RoutedEventArgs(MouseLeaveDelayedEvent, element));
				};
				element.SetValue(TimerProperty, timer);
				element.MouseEnter += (s, e) => timer.Stop();
				element.MouseLeave += (s, e) => timer.Start();
			}
			element.AddHandler(MouseLeaveDelayedEvent, handler);
		}
	}
}
