/*
 * Builds the header grid of a hand plot: a title row, a caption row with player count, date, room
 * and zoom name, then one row per player with position, nickname, stack in currency and in big
 * blinds, and optional VPIP/PFR. The constructor only stores the hand, options and observer, and
 * Populate adds every row and child, so it is called once after construction. Clicking a nickname
 * that is not highlighted passes it to the state observer.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Poker;
using ZenreVex.Properties;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace ZenreVex.DataView
{
    public class HandPlotHeaderView : Grid
    {
        private readonly HandPlotInfo _hand;
        private readonly HandPlotOptions _options;
        private readonly IHandPlotViewStateObserver _stateObserver;

        public HandPlotHeaderView(HandPlotInfo hand, HandPlotOptions options, IHandPlotViewStateObserver stateObserver)
        {
            _hand = hand;
            _options = options;
            _stateObserver = stateObserver;
        }

        public void Populate()
        {
            // Six columns result: position, a star-sized nickname column that takes spare width,
            // currency stack, big-blind stack, a separator dot and stats. Rows 0 and 1 hold the
            // title and caption, each spanning all six.
            _ = this.AddRowsAutoHeight(2);
            _ = this.AddColumn(System.Windows.GridUnitType.Auto);
            ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, System.Windows.GridUnitType.Star) });
            _ = this.AddColumn(System.Windows.GridUnitType.Auto);

            _ = this.AddColumn(System.Windows.GridUnitType.Auto);
            _ = this.AddColumn(System.Windows.GridUnitType.Auto);
            _ = this.AddColumn(System.Windows.GridUnitType.Auto);

            _ = this.AddTextBlock(_hand.GameTypeString, HandPlotView.TitleFont, 0, 0, columnSpan: 6);

            _ = this.AddTextBlock($"{_hand.PlayersCount} {HandPlot.Player}{_hand.PlayersCount.GetNumericSuffix(NumericStringKeys.Players, ConfigLanguage.I.Language)}, {_hand.DatePlayed.ToString(DateTimeHelper.Format_dd_mmmm_yyyy_H_mm_ss)}{(_hand.GameType.IsZoom ? ", " + _hand.Room.GetZoomName() : null)}, {_hand.Room}", HandPlotView.CaptionFont, 0, 1,
                columnSpan: 6)
                .AlignLeftTop();

            var panel = new DockPanel();
            panel.VerticalAlignment = VerticalAlignment.Top;
            panel.HorizontalAlignment = HorizontalAlignment.Left;

            _ = this.AddChild(panel, 2, columnSpan: 4, rowSpan: 2);

            // This 12-pixel spacer becomes row 2, so the first player lands in row 3.
            this.AddRow(GridUnitType.Pixel, 12);

            var players = _hand.Players.ToList();
            // A straddle gets key 0 and any other position gets its negated enum value, so in an
            // ascending sort a position with value 5 (key -5) comes before one with value 2 (key
            // -2).
            players.SortBy(x => x.Position == Positions.Straddle ? 0 : -(int)x.Position);

            foreach (var player in players)
            {
                _ = this.AddRowAutoHeight();
                // The index of the row just added.
                var rowIndex = RowDefinitions.Count - 1;

                // With HideNicknames the shown name is the localized "Player on" plus the position
                // abbreviation; player.Nickname still drives highlighting and clicks.
                var nickname = _options.HideNicknames ? "Player on".HandPlotViewLoc() + " " + player.Position.ToPosAbbr(_hand.GameType.TableSize) : player.Nickname;
                // A set HighlightedPlayer selects by nickname match; when it is null, the hero is
                // highlighted.
                var isPlayerHighlighted = _options.HighlightedPlayer is not null ? player.Nickname == _options.HighlightedPlayer : player.IsHero;

                _ = this.AddTextBlock(player.Position.ToPosAbbr(_hand.GameType.TableSize), isPlayerHighlighted ? HandPlotView.HighlightedTextFont : HandPlotView.SecondaryTextFont, 0, rowIndex);

                TextBlock nicknameTextBlock;
                if (!isPlayerHighlighted)
                {
                    if (player.IsHero)
                    {
                        nickname += $" ({"Hero".HandPlotViewLoc()})";
                    }

                    nicknameTextBlock = this.AddTextBlock(nickname, isPlayerHighlighted ? HandPlotView.HighlitedNicknameFont : HandPlotView.SecondaryTextFont, 1, rowIndex)
                        .WithMargin(left: 16);
                }
                else
                {
                    // A highlighted player gets an empty text block so the hero case can mix two
                    // runs: the name in the nickname font and the hero tag in the highlighted text
                    // font.
                    nicknameTextBlock = (this.AddChild(new TextBlock(), 1, rowIndex))
                        .WithMargin(left: 16);

                    if (player.IsHero)
                    {
                        nicknameTextBlock.WithInlines(
                            new Run { Text = nickname }.WithFontOptions(HandPlotView.HighlitedNicknameFont),
                            new Run { Text = $" ({"Hero".HandPlotViewLoc()})" }.WithFontOptions(HandPlotView.HighlightedTextFont)
                        );
                    }
                    else
                    {
                        nicknameTextBlock.Text = nickname;
                        _ = nicknameTextBlock.WithFontOptions(HandPlotView.HighlitedNicknameFont);
                    }
                }

                // Only non-highlighted names are clickable; the lambda captures this iteration's
                // player and does nothing without an observer.
                if (!isPlayerHighlighted)
                {
                    nicknameTextBlock.MouseLeftButtonDown += (s, e) => _stateObserver?.OnPlayerHighlighted(player.Nickname);
                    nicknameTextBlock.Cursor = Cursors.Hand;
                }

                // E.g. a stack of 123.456 shows as 123.46 after the currency abbreviation,
                // formatted in invariant culture.
                _ = this.AddTextBlock($"{_hand.Currency.ToAbbreviation()}{player.Stacksize.Rounded(2).ToInvariantString()}", HandPlotView.TextFont, 2, rowIndex)
                    .WithMargin(left: 20);

                _ = this.AddTextBlock($"{player.StacksizeInBb.RoundAmountInBb().ToInvariantString()} bb", HandPlotView.SecondaryTextFont, 3, rowIndex)
                    .WithMargin(left: 16);

                if (_options.ShowStats)
                {
                    // Stats need ShowStats and a VPIP that is not almost zero; 23.6 and 18.2 would
                    // show as "24/18".
                    if (!player.Vpip.IsAlmostZero())
                    {
                        _ = this.AddTextBlock("·", HandPlotView.SecondaryTextFont, 4, rowIndex)
                            .WithMargin(left: 8);

                        _ = this.AddTextBlock($"{player.Vpip.Rounded(0)}/{player.Pfr.Rounded(0)}", HandPlotView.SecondaryTextFont, 5, rowIndex)
                            .WithMargin(left: 8);
                    }
                }
            }

            // This runs after all rows exist, so every TextBlock child, including the composite
            // nickname blocks, gets a line height of font size plus 7, e.g. 13 gives 20.
            foreach (var textBlock in Children.OfType<TextBlock>())
            {
                textBlock.LineStackingStrategy = LineStackingStrategy.BlockLineHeight;
                textBlock.LineHeight = textBlock.FontSize + 7;
            }
        }
    }
}
