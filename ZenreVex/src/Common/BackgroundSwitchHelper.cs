/*
 * Swaps an element's background on hover, using two attached brushes. Assigning
 * SecondaryBackground hooks MouseEnter and MouseLeave. Entering animates the background to the
 * secondary brush, and leaving animates it back to InitialBackground, each over 300 ms.
 * InitialBackground has no change callback and is only read when the mouse leaves.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Common;

namespace ZenreVex.Common
{
	public class BackgroundSwitchHelper
	{
		/// <summary>
		/// This is the brush restored on leave, and it is read at leave time, so a later change
		/// applies on the next leave.
		/// </summary>
		public static readonly DependencyProperty InitialBackgroundProperty =
			DependencyProperty.RegisterAttached("InitialBackground", typeof(Brush), typeof(BackgroundSwitchHelper),
			                                    new PropertyMetadata(null));

		public static readonly DependencyProperty SecondaryBackgroundProperty =
			DependencyProperty.RegisterAttached("SecondaryBackground", typeof(Brush), typeof(BackgroundSwitchHelper),
			                                    new PropertyMetadata(null, OnSecondaryBackgroundChanged));

		public static Brush GetInitialBackground(DependencyObject obj)
		{
			return (Brush)obj.GetValue(InitialBackgroundProperty);
		}

		public static void SetInitialBackground(DependencyObject obj, Brush value)
		{
			obj.SetValue(InitialBackgroundProperty, value);
		}

		public static Brush GetSecondaryBackground(DependencyObject obj)
		{
			return (Brush)obj.GetValue(SecondaryBackgroundProperty);
		}

		public static void SetSecondaryBackground(DependencyObject obj, Brush value)
		{
			obj.SetValue(SecondaryBackgroundProperty, value);
		}

		/// <summary>
		/// This runs on every change of SecondaryBackground, including the first assignment, and
		/// each run adds another pair of handlers.
		/// </summary>
		private static void OnSecondaryBackgroundChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			(d as FrameworkElement).MouseEnter += ControlMouseEnter;
			(d as FrameworkElement).MouseLeave += ControlMouseLeave;
		}

		private static void ControlMouseLeave(object sender, MouseEventArgs e)
		{
			sender.Cast<UIElement>().AnimateBackground(GetInitialBackground(sender as UIElement), 300);
		}

		private static void ControlMouseEnter(object sender, MouseEventArgs e)
		{
			sender.Cast<UIElement>().AnimateBackground(GetSecondaryBackground(sender as UIElement), 300);
		}
	}
}
