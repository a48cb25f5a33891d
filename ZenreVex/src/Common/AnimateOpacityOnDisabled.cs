/*
 * Fades an element while it is disabled, driven by an attached flag. Setting Enable to true
 * subscribes to IsEnabledChanged. From then on, each enable or disable animates opacity over 300
 * ms with an exponential ease, to 1 when enabled and to 0.3 when disabled.
 */
using System.Windows;
using System.Windows.Media.Animation;
using Common;

namespace ZenreVex.Common
{
	public class AnimateOpacityOnDisabled
	{
		public static readonly DependencyProperty EnableProperty =
			DependencyProperty.RegisterAttached(
				"Enable", typeof(bool),
				typeof(AnimateOpacityOnDisabled),
				new PropertyMetadata(false, OnEnableChanged));

		public static bool GetEnable(DependencyObject obj)
		{
			return (bool)obj.GetValue(EnableProperty);
		}

		public static void SetEnable(DependencyObject obj, bool value)
		{
			obj.SetValue(EnableProperty, value);
		}

		private static void OnEnableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// Only a change to true subscribes, and setting the flag back to false leaves the
			// handler attached.
			if ((bool)e.NewValue)
				(d as UIElement).IsEnabledChanged += OnElementIsEnabledChanged;
		}

		private static void OnElementIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// Opacity is not touched when the flag is set, so an element that is already disabled
			// keeps full opacity until its next toggle.
			if ((bool)e.NewValue)
				sender.Cast<UIElement>().AnimateOpacity(1, 300, new ExponentialEase { EasingMode = EasingMode.EaseInOut });
			else
				sender.Cast<UIElement>().AnimateOpacity(0.3, 300, new ExponentialEase { EasingMode = EasingMode.EaseInOut });
		}
	}
}
