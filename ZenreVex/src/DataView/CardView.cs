/*
 * Draws one card as a rounded border, its background coloured from the hand-view settings by suit
 * (clubs' colour for any other suit), with a bold centred text holding the abbreviation's first
 * letter.
 */
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Config;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
	/// <summary>
	/// A card drawn as the hand view's settings say: a square of its suit's colour with the rank.
	/// </summary>
	public class CardView : Border
	{
		private readonly TextBlock rank;

		public CardView(Card card)
		{
			var config = ConfigHandView.I;
			CornerRadius = new CornerRadius(2);
			Background = (card.Suit == Suits.Hearts ? config.HeartsColor : card.Suit == Suits.Spades ? config.SpadesColor
				: card.Suit == Suits.Diamonds ? config.DiamondsColor : config.ClubsColor).ToBrush();
			Child = rank = new TextBlock
			{
				Text = card.Abbreviation.Substring(0, 1),
				Foreground = config.CardsAbbreviationForeground.ToBrush(),
				FontWeight = FontWeights.Bold,
				HorizontalAlignment = HorizontalAlignment.Center,
				VerticalAlignment = VerticalAlignment.Center
			};
			// Set last, because the setter also sizes the rank text's font.
			CardWidth = config.CardsWidth;
		}

		public double CardWidth
		{
			get => Width;
			set
			{
				Width = value;
				// Width 20 gives height 28 and font size 12.
				Height = value * 1.4;
				rank.FontSize = value * 0.6;
			}
		}
	}
}
