using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace ZenreVex.Common.Controls.AttachedEvents
{
	public delegate void DrawnElementEventHandler(object sender, DrawnElementEventArgs e);

	/// <summary>
	/// Event arguments naming the drawn element (of an IDrawnElementsHitTester) the event is about.
	/// </summary>
	public class DrawnElementEventArgs : RoutedEventArgs
	{
		public object DrawnElement;

		public DrawnElementEventArgs(RoutedEvent routedEvent, object drawnElement) : base(routedEvent)
		{
			DrawnElement = drawnElement;
		}
	}

	/// <summary>
	/// Attached behaviour for an IDrawnElementsHitTester: when Enabled, raises MouseHoverDrawnElement
	/// once the mouse has rested 300 ms on one of its drawn elements.
	/// </summary>
	public static class DrawnElementMouseEvents
	{
		public static readonly RoutedEvent MouseHoverDrawnElementEvent = EventManager.RegisterRoutedEvent(
			"MouseHoverDrawnElement", RoutingStrategy.Bubble, typeof(DrawnElementEventHandler), typeof(DrawnElementMouseEvents));

		public static readonly DependencyProperty EnabledProperty = DependencyProperty.RegisterAttached(
			"Enabled", typeof(bool), typeof(DrawnElementMouseEvents), new PropertyMetadata(false, OnEnabledChanged));

		/// <summary>
		/// Hover delay. Resting 300 ms on one drawn element raises the event once.
		/// </summary>
		private const int DelayMs = 300;

		/// <summary>
		/// One timer per element, stored on the element, so elements hover independently.
		/// </summary>
		private static readonly DependencyProperty HoverTimerProperty = DependencyProperty.RegisterAttached(
			"HoverTimer", typeof(DispatcherTimer), typeof(DrawnElementMouseEvents), new PropertyMetadata(null));

		private static readonly DependencyProperty HoveredElementProperty = DependencyProperty.RegisterAttached(
			"HoveredElement", typeof(object), typeof(DrawnElementMouseEvents), new PropertyMetadata(null));

		public static void SetEnabled(UIElement element, bool value) => element.SetValue(EnabledProperty, value);

		public static void AddMouseHoverDrawnElementHandler(UIElement element, DrawnElementEventHandler handler)
		{
			element.AddHandler(MouseHoverDrawnElementEvent, handler);
		}

		private static void OnEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var element = (UIElement)d;
			// The callback runs only when the value actually changes, so a repeated true does not
			// subscribe twice.
			if ((bool)e.NewValue)
			{
				element.MouseMove += OnMouseMove;
				element.MouseLeave += OnMouseLeave;
			}
			else
			{
				element.MouseMove -= OnMouseMove;
				element.MouseLeave -= OnMouseLeave;
				Stop(element);
			}
		}

		/// <summary>
		/// Moving onto another drawn element restarts the delay; moving within the hovered one does not.
		/// </summary>
		private static void OnMouseMove(object sender, MouseEventArgs e)
		{
			var element = (UIElement)sender;
			// Elements that are not an IDrawnElementsHitTester always yield null, so they never
			// raise the event.
			var drawnElement = (element as IDrawnElementsHitTester)?.GetHitedDrawnElement(e.GetPosition(element));
			// Equals treats two nulls as equal, so moving over empty space starts no timer.
			if (Equals(drawnElement, element.GetValue(HoveredElementProperty)))
				return;

			// The previous timer is stopped before the new element is stored, so a pending tick
			// cannot fire for the old element.
			Stop(element);
			element.SetValue(HoveredElementProperty, drawnElement);
			if (drawnElement == null)
				return;

			var timer = new DispatcherTimer(DispatcherPriority.Input, element.Dispatcher) { Interval = TimeSpan.FromMilliseconds(DelayMs) };
			timer.Tick += (s, args) =>
			{
				// Stopping first means the timer ticks only once, so one hover raises at most one
				// event.
				Stop(element);
				if (element.IsMouseOver)
					element.RaiseEvent(new DrawnElementEventArgs(MouseHoverDrawnElementEvent, drawnElement));
			};
			element.SetValue(HoverTimerProperty, timer);
			timer.Start();
		}

		private static void OnMouseLeave(object sender, MouseEventArgs e)
		{
			var element = (UIElement)sender;
			Stop(element);
			// Clearing the hovered element makes re-entering the same element start a fresh delay.
			element.SetValue(HoveredElementProperty, null);
		}

		private static void Stop(UIElement element)
		{
			(element.GetValue(HoverTimerProperty) as DispatcherTimer)?.Stop();
			// Clearing the slot releases the timer, and a later Stop finds nothing to stop.
			element.SetValue(HoverTimerProperty, null);
		}
	}
}
