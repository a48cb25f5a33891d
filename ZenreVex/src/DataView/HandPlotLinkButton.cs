/*
 * A WPF button that sends a hand's history to HandPostService and opens the URL it returns,
 * showing a progress ring while the request runs. IsPosting swaps the content between the ring and
 * an icon with a localized label, and pins the button's width and height to their current values
 * while posting so the smaller ring doesn't shrink it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Common;
using Common.Helpers;
using MaterialDalronexDesign;

namespace ZenreVex.DataView {
	public class HandPlotLinkButton : Button {
		private readonly HandPlotInfo hand;
		/// <summary>
		/// Holds the Padding saved when posting starts, so it can be put back when posting ends.
		/// </summary>
		private Thickness pad;
		private bool posting;

		public HandPlotLinkButton(HandPlotInfo hand) {
			this.hand = hand;
			// Builds the initial icon and label content. No padding is saved yet, so the restore
			// branch is skipped.
			IsPosting = false;
			Click += (s, e) => GetLinkExecute();
		}

		public bool IsPosting {
			get { return posting; }
			set {
				this.posting = value;

				if (value) {
					pad = Padding;
					Height = ActualHeight;
					Width = ActualWidth;
					Content = new ProgressRing { IsActive = true, Width = 16, Height = 16, Foreground = Brushes.Black, Padding = new Thickness(0) };
				} else {
					if (!pad.IsDefault()) {
						Padding = pad;
					}

					// NaN puts the size back to automatic, undoing the pinning done while posting.
					Width = double.NaN;
					Height = double.NaN;

					Content = new StackPanel { Orientation = Orientation.Horizontal }.WithChildren(
						new Image { Source = new BitmapImage(new System.Uri("pack://application:,,,/ZenreVex;component/Resources/Icons/AltaNor/HandView/link-ico.png")), Width = 15, Height = 15 }
							.AlignLeftCenter(),
						new TextBlock { Foreground = Brushes.Black, FontSize = HandPlotView.ButtonsFont.FontSize, Text = PropertiesHelper<Properties.Common>.GetValue(nameof(Properties.Common.GetLink)).ToUpper() }.WithMargin(8, 0, 0, 0).AlignLeftCenter()
					);
				}
			}
		}

		/// <summary>
		/// If the returned URL is null, empty or whitespace, nothing opens, but the button still
		/// goes back to its icon and label.
		/// </summary>
		public async void GetLinkExecute() {
			IsPosting = true;

			string url = await HandPostService.Post(hand.HandHistory);
			if (!string.IsNullOrWhiteSpace(url)) {
				UrlHelper.OpenUrl(url);
			}

			IsPosting = false;
		}
	}
}
