using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Config;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Draws cards written as "AhKcQs" in a row, coloured by suit as the hand view's settings say.
    /// </summary>
    public static class CardsStringToViewConverter
    {
        /// <summary>
        /// Each card's background takes its suit colour, with clubs as the fallback for any other
        /// suit. Only the first character of its abbreviation is drawn. Sizes scale with
        /// CardsWidth: at width 20 a card is 28 tall and its letter is 12 points.
        /// </summary>
        public static FrameworkElement Convert(string cards)
        {
            ConfigHandView config = ConfigHandView.I;
            var panel = new StackPanel { Orientation = Orientation.Horizontal };
            foreach (Card card in cards.GetCards())
            {
                panel.Children.Add(new Border
                {
                    Width = config.CardsWidth,
                    Height = config.CardsWidth * 1.4,
                    Margin = new Thickness(0, 0, 2, 0),
                    CornerRadius = new CornerRadius(2),
                    Background = (card.Suit == Suits.Hearts ? config.HeartsColor : card.Suit == Suits.Spades ? config.SpadesColor
                        : card.Suit == Suits.Diamonds ? config.DiamondsColor : config.ClubsColor).ToBrush(),
                    Child = new TextBlock
                    {
                        Text = card.Abbreviation.Substring(0, 1),
                        Foreground = config.CardsAbbreviationForeground.ToBrush(),
                        FontSize = config.CardsWidth * 0.6,
                        FontWeight = FontWeights.Bold,
                        HorizontalAlignment = HorizontalAlignment.Center,
                        VerticalAlignment = VerticalAlignment.Center
                    }
                });
            }
            return panel;
        }
    }
}
