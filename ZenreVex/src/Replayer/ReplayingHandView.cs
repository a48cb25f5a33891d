using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// The replayer's table: the seats of the ReplayerHandViewModel in its DataContext, the board and the pot.
    /// </summary>
    public class ReplayingHandView : UserControl
    {
        private readonly Canvas canvas = new Canvas { Background = new SolidColorBrush(Color.FromRgb(0x1E, 0x5A, 0x32)), ClipToBounds = true };
        private readonly TextBlock board = new TextBlock { Foreground = Brushes.White, FontSize = 18 };
        private readonly TextBlock pot = new TextBlock { Foreground = Brushes.White };

        public ReplayingHandView()
        {
            MinWidth = 640;
            MinHeight = 400;
            board.SetBinding(TextBlock.TextProperty, new Binding("BoardCards") { Converter = new BoardConverter() });
            pot.SetBinding(TextBlock.TextProperty, new Binding("Pot") { StringFormat = "Pot: {0:0.##}" });
            Content = canvas;
            DataContextChanged += (s, e) => Rebuild();
            SizeChanged += (s, e) => Rebuild();
        }

        private ReplayerHandViewModel Hand => DataContext as ReplayerHandViewModel;

        private void Rebuild()
        {
            canvas.Children.Clear();
            var hand = Hand;
            if (hand == null || ActualWidth <= 0)
                return;

            hand.ReplayerSize = new Size(ActualWidth, ActualHeight);
            hand.OnReplayerSizeChanged();
            canvas.Children.Add(board);
            canvas.Children.Add(pot);
            Canvas.SetLeft(board, ActualWidth * 0.4);
            Canvas.SetTop(board, ActualHeight * 0.4);
            Canvas.SetLeft(pot, ActualWidth * 0.45);
            Canvas.SetTop(pot, ActualHeight * 0.55);
            foreach (var seat in hand.Seats)
            {
                var view = new ReplayerSeatView { DataContext = seat, Width = seat.SeatBounds.Width, Height = seat.SeatBounds.Height };
                Canvas.SetLeft(view, seat.SeatBounds.Left);
                Canvas.SetTop(view, seat.SeatBounds.Top);
                canvas.Children.Add(view);
            }
        }

        private class BoardConverter : IValueConverter
        {
            public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                return value is System.Collections.Generic.IEnumerable<ZenreVex.Poker.Card> cards ? string.Join(" ", cards.Select(x => x.Abbreviation)) : null;
            }

            public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                throw new System.NotSupportedException();
            }
        }
    }
}
