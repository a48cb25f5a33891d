/*
 * Drives a WPF add button whose popup offers ten player and villain actions, revealed by a chained
 * animation. Opening the popup first squeezes RootGrid horizontally, then slides it up, then calls
 * ShowPopupContent, which fades in the header and staggers the action buttons through
 * LongAnimation. The openedByClick flag is shared by every step: opening sets it, AddButton_Click
 * ignores clicks while it is set, and it is cleared when the last button finishes or when a step
 * finds the popup already closed. Closing resets all opacities to zero.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Common;

namespace ZenreVex.FilterEditor
{
	// Interaction logic for FilterActionAddButton.xaml
	public partial class FilterActionAddButton : UserControl
	{
		private const int DefaultFadeDuration = 100;
		private const int DefaultMainClickDuration = 50;

		public FilterActionAddButton()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Set from Popup_Opened until the reveal ends or is abandoned, so clicks on the add button
		/// cannot toggle the popup mid-animation.
		/// </summary>
		private bool openedByClick;

		private void AddButton_Click(object sender, RoutedEventArgs e)
		{
			if (!openedByClick)
				this.Popup.IsOpen = !this.Popup.IsOpen;
		}

		private void CloseButton_Click(object sender, RoutedEventArgs e)
		{
			this.Popup.IsOpen = false;
		}

		private void PopupButton_Click(object sender, RoutedEventArgs e)
		{
			this.Popup.IsOpen = false;
		}

		/// <summary>
		/// Main button press animation
		/// </summary>
		private void Popup_Opened(object sender, EventArgs e)
		{
			openedByClick = true;

			this.PopupAllOpacityToZero();
			this.Popup.Opacity = 1;

			// prepare transformations
			var tMove = new TranslateTransform(0, this.RootBorder.ActualHeight - 20);

			// RootGrid starts pushed down by RootBorder height minus 20, e.g. 40 px for a height
			// of 60, and is later animated back to 0.
			var transforms = new TransformGroup();

			transforms.Children.Add(tMove);

			// scale transformation from 0.5 to 1 along X (horizontal)
			// X center set to middle of width can animate scaling from center

			var scale = new ScaleTransform(0.5, 1)
			{
				CenterX = this.RootGrid.ActualWidth / 2
			};

			transforms.Children.Add(scale);

			this.RootGrid.RenderTransform = transforms;

			// start animation;
			// create X scale from 0.5 to 1 animation
			// use exponential easing to immitate nonlinear compression
			// animate for 50 ms

			var animXCompress = new DoubleAnimation(1, TimeSpan.FromMilliseconds(DefaultMainClickDuration))
			{
				EasingFunction = new ExponentialEase {EasingMode = EasingMode.EaseInOut}
			};

			// If the popup was closed during the 50 ms squeeze, the chain stops here and the flag
			// is released; otherwise a 100 ms slide to Y 0 leads into ShowPopupContent.
			animXCompress.Completed += (s2, e2) =>
			{
				if (this.Popup.IsOpen)
				{
					var animYRestore = new DoubleAnimation(0, TimeSpan.FromMilliseconds(DefaultFadeDuration))
					{
						EasingFunction = new ExponentialEase {EasingMode = EasingMode.EaseInOut}
					};

					animYRestore.Completed += this.ShowPopupContent;

					tMove.BeginAnimation(TranslateTransform.YProperty, animYRestore);
				}
				else
				{
					openedByClick = false;
				}
			};

			// The animation has only a To value, so ScaleX runs from the 0.5 set above to 1.
			scale.BeginAnimation(ScaleTransform.ScaleXProperty, animXCompress);
		}


		/// <summary>
		/// Slides el up 20 px and fades it in, both delayed by beginInMs and lasting durationInMs.
		/// Because the fade uses FillBehavior.Stop, its Completed handler must write the base
		/// opacity: 1 if the popup is still open, 0 if not. The fade is returned so callers can
		/// chain on its end.
		/// </summary>
		private DoubleAnimation LongAnimation(UIElement el, int durationInMs, int beginInMs)
		{
			var slideTransform = new TranslateTransform();
			el.RenderTransform = slideTransform;

			var animationIn = new DoubleAnimation(
				0,
				-20, // поднимем на 20 пикселей
				TimeSpan.FromMilliseconds(durationInMs)
			);

			animationIn.BeginTime = TimeSpan.FromMilliseconds(beginInMs);
			animationIn.EasingFunction = new ExponentialEase {EasingMode = EasingMode.EaseOut};

			slideTransform.BeginAnimation(TranslateTransform.YProperty, animationIn);

			var fadeIn = new DoubleAnimation(
				0,
				1,
				TimeSpan.FromMilliseconds(durationInMs),
				FillBehavior.Stop
			);

			fadeIn.Completed += (s, e) => { el.Opacity = this.Popup.IsOpen ? 1 : 0;};

			fadeIn.BeginTime = TimeSpan.FromMilliseconds(beginInMs);
			animationIn.EasingFunction = new ExponentialEase {EasingMode = EasingMode.EaseOut};
			el.BeginAnimation(UIElement.OpacityProperty, fadeIn);

			return fadeIn;
		}


		private void ShowPopupContent(object sender, EventArgs e)
		{
			if (!this.Popup.IsOpen)
			{
				openedByClick = false;
				return;
			}

			this.CloseButton.AnimateOpacity(1, 50, new ExponentialEase { EasingMode = EasingMode.EaseOut },
				FillBehavior.Stop, () => { CloseButton.Opacity = Popup.IsOpen ? 1 : 0; }, 0);

			this.CreateTextBlock.AnimateOpacity(1, 50, new ExponentialEase { EasingMode = EasingMode.EaseOut },
				FillBehavior.Stop, () => { this.CreateTextBlock.Opacity = this.Popup.IsOpen ? 1 : 0; }, 0);

			// Each button starts 50 ms after the previous one and runs 100 ms, so the tenth starts
			// at 500 ms and ends at 600 ms, which is when the flag is cleared.
			this.LongAnimation(this.PlayerBetsButton, 100, 50);
			this.LongAnimation(this.PlayerCallsButton, 100, 100);
			this.LongAnimation(this.PlayerRaisesButton, 100, 150);
			this.LongAnimation(this.PlayerFoldsButton, 100, 200);
			this.LongAnimation(this.PlayerChecksButton, 100, 250);
			this.LongAnimation(this.VillainBetsButton, 100, 300);
			this.LongAnimation(this.VillainCallsButton, 100, 350);
			this.LongAnimation(this.VillainRaisesButton, 100, 400);
			this.LongAnimation(this.VillainFoldsButton, 100, 450);
			this.LongAnimation(this.VillainChecksButton, 100, 500).Completed += (sender1, args) => openedByClick = false;
		}

		private void PopupAllOpacityToZero(int duration = 0)
		{
			this.Popup.Opacity = duration;
			foreach (var element in this.AddButtonsGrid.Children)
				((UIElement)element).Opacity = 0;

			this.CreateTextBlock.Opacity = duration;
			this.CloseButton.Opacity = duration;
		}

		private void Popup_Closed(object sender, EventArgs e)
		{
			// A reopened popup then begins hidden, even if its last reveal was cut short.
			this.PopupAllOpacityToZero();
		}
	}
}
