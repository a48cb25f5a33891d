/*
 * Raises a bubbling MouseHover routed event once the pointer has stayed over an element for
 * DelayMs milliseconds, 100 by default. Enable adds or removes MouseEnter and MouseLeave handlers
 * on UIElement or ContentElement targets. On enter, the element is wrapped in an adapter,
 * PreviewMouseDown is watched, and a one-shot dispatcher timer tagged with the element is started.
 * The timer callback raises the event only if the pointer is still inside and no button was
 * pressed in the meantime. The hover flag and the adapter are static, so all elements share one
 * current hover target.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Common;
using Common.Infrastracture;



// ReSharper disable once CheckNamespace
namespace ZenreVex.Common
{
	public class MouseHovering
	{
		public static readonly RoutedEvent MouseHoverEvent =
			EventManager.RegisterRoutedEvent(
				"MouseHover", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(MouseHovering));

		public static readonly DependencyProperty EnableProperty =
			DependencyProperty.RegisterAttached("Enable", typeof(bool), typeof(bool),
			                                    new UIPropertyMetadata(false, OnHoverChanged));

		public static readonly DependencyProperty DelayMsProperty =
			DependencyProperty.RegisterAttached("DelayMs", typeof(int), typeof(MouseHovering),
			                                    new UIPropertyMetadata(100));

		/// <summary>
		/// This per-element flag is set by a press during the delay, suppresses one pending hover,
		/// and is cleared by the timer or by the next enter.
		/// </summary>
		public static readonly DependencyProperty MousePressedUntilHoverEventProperty =
			DependencyProperty.RegisterAttached("MousePressedUntilHoverEvent", typeof(bool), typeof(MouseHovering),
			                                    new PropertyMetadata(false));

		/// <summary>
		/// This flag is shared by all elements, set on enter and cleared on leave, and the timer
		/// checks it so nothing is raised after the pointer has left.
		/// </summary>
		private static bool _isHovering = false;
		/// <summary>
		/// This holds the most recently entered element, and a timer whose Tag doesn't match it is
		/// ignored, so moving quickly across elements fires only for the latest one.
		/// </summary>
		private static UIContentElementAdapter _uiadapter;

		public static void AddMouseHoverHandler(DependencyObject d, RoutedEventHandler handler)
		{
			if (d is UIElement) (d as UIElement).AddHandler(MouseHoverEvent, handler);
			else if (d is ContentElement) (d as ContentElement).AddHandler(MouseHoverEvent, handler);
		}

		public static void RemoveMouseHoverHandler(DependencyObject d, RoutedEventHandler handler)
		{
			if (d is UIElement) (d as UIElement).RemoveHandler(MouseHoverEvent, handler);
			else if (d is ContentElement) ((FrameworkContentElement) d).RemoveHandler(MouseHoverEvent, handler);
		}

		public static bool GetEnable(DependencyObject obj)
		{
			return (bool) obj.GetValue(EnableProperty);
		}

		public static void SetEnable(DependencyObject obj, bool value)
		{
			obj.SetValue(EnableProperty, value);
		}

		public static int GetDelayMs(DependencyObject obj)
		{
			return (int) obj.GetValue(DelayMsProperty);
		}

		public static void SetDelayMs(DependencyObject obj, int value)
		{
			obj.SetValue(DelayMsProperty, value);
		}

		public static bool GetMousePressedUntilHoverEvent(DependencyObject obj)
		{
			return (bool) obj.GetValue(MousePressedUntilHoverEventProperty);
		}

		public static void SetMousePressedUntilHoverEvent(DependencyObject obj, bool value)
		{
			obj.SetValue(MousePressedUntilHoverEventProperty, value);
		}

		private static void OnHoverChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (GetEnable(d))
			{
				if (d is UIElement)
				{
					var ctrl = (UIElement) d;
					ctrl.MouseEnter += MouseEnter;
					ctrl.MouseLeave += MouseLeave;
					return;
				}
				if (d is ContentElement)
				{
					var ctrl = (ContentElement) d;
					ctrl.MouseEnter += MouseEnter;
					ctrl.MouseLeave += MouseLeave;
					return;
				}
				// Any other DependencyObject type throws, both when enabling and when disabling.
				throw new InvalidOperationException(string.Format("Can't add handlers to {0}", d.GetType()));
			}
			// ReSharper disable once MergeSequentialChecks
			if (d is UIElement)
			{
				var ctrl = (UIElement) d;
				ctrl.MouseEnter -= MouseEnter;
				ctrl.MouseLeave -= MouseLeave;
				return;
			}
			// ReSharper disable once MergeSequentialChecks
			if (d is ContentElement)
			{
				var ctrl = (ContentElement)d;
				ctrl.MouseEnter -= MouseEnter;
				ctrl.MouseLeave -= MouseLeave;
				return;
			}
			throw new InvalidOperationException(string.Format("Can't remove handlers to {0}", d.GetType()));
		}

		private static void MouseEnter(object sender, MouseEventArgs e)
		{
			_isHovering = true;

			if (sender is UIElement) _uiadapter = new UIContentElementAdapter(sender as UIElement);
			else if (sender is ContentElement) _uiadapter = new UIContentElementAdapter(sender as ContentElement);

			_uiadapter.AddPreviewMouseDown(MouseDown);

			// The flag is reset on every enter so that a press from an earlier visit doesn't
			// suppress this one.
			SetMousePressedUntilHoverEvent(_uiadapter.Element, false);

			// For example, with DelayMs at 100 the timer ticks once, 100 ms after enter, and stops
			// itself in the callback, and Send priority runs it ahead of other queued dispatcher
			// work.
			new DispatcherTimer(new TimeSpan(0, 0, 0, 0, GetDelayMs(_uiadapter.Element)),
			                    DispatcherPriority.Send, MouseHoverDispatchTimerCallback, Application.Current.Dispatcher) { Tag = _uiadapter.Element }.Start();
		}

		private static void MouseDown(object sender, MouseButtonEventArgs e)
		{
			if (_uiadapter != null && sender.Equals(_uiadapter.Element))
			{
				if (_isHovering)
				{
					// This records the press and stops listening, so only the first press during
					// the delay counts.
					SetMousePressedUntilHoverEvent((DependencyObject)sender, true);
					_uiadapter.RemovePreviewMouseDown(MouseDown);
				}
			}
		}

		private static void MouseHoverDispatchTimerCallback(object sender, EventArgs e)
		{
			((DispatcherTimer) sender).Stop();
			if (_uiadapter != null && ((DispatcherTimer) sender).Tag.Equals(_uiadapter.Element))
			{
				if (_uiadapter != null)
				{
					_uiadapter.RemovePreviewMouseDown(MouseDown);

					if (_isHovering)
					{
						// A press during the delay cancels this hover and clears the flag for the
						// next visit.
						if (!GetMousePressedUntilHoverEvent(_uiadapter.Element))
							_uiadapter.RaiseEvent(new RoutedEventArgs(MouseHoverEvent, _uiadapter));
						else
							SetMousePressedUntilHoverEvent(_uiadapter.Element, false);
					}
				}
			}
		}

		private static void MouseLeave(object sender, MouseEventArgs e)
		{
			_isHovering = false;
			// The press handler is removed directly on the element rather than through the
			// adapter.
			if (sender is UIElement)
				sender.Cast<UIElement>().PreviewMouseDown -= MouseDown;
			else if (sender is ContentElement)
				((ContentElement) sender).PreviewMouseDown -= MouseDown;
		}
	}
}
