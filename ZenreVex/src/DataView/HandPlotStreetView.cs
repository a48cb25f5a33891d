/*
 * Builds the view of one street: a separator, then a padded inner panel with a grid holding the
 * street name, player count and pot, and either the hero's cards and a logo (preflop) or the board
 * cards. Below it, a wrapping text block lists the street's actions as runs. Pot and bet amounts
 * appear in big blinds or currency by option, and nicknames may be replaced by position or "Hero".
 * As in the header, Populate fills the view after construction and clicks on non-highlighted names
 * go to the observer.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Poker;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace ZenreVex.DataView
{
    public class HandPlotStreetView : StackPanel
    {
        private readonly StreetHandPlotInfo _street;
        private readonly HandPlotOptions _options;
        private readonly HandPlotInfo _hand;
        private readonly IHandPlotViewStateObserver _stateObserver;

        public HandPlotStreetView(StreetHandPlotInfo street, HandPlotOptions options, HandPlotInfo hand, IHandPlotViewStateObserver stateObserver)
        {
            _street = street;
            _options = options;
            _hand = hand;
            _stateObserver = stateObserver;
        }

        public void Populate()
        {
            // The separator is the first child, so it sits above the inner panel; the background
            // set below shades this whole panel.
            _ = Children.Add(new Separator
            {
                Background = "#424242".ToBrush(),
                Height = 1,
            });

            StackPanel streetPanel;
            Background = "#2C2C2C".ToBrush();
            _ = Children.Add(streetPanel = new StackPanel
            {
                Margin = new Thickness(20, 12, 20, 12)
            });

            var grid = new Grid();
            _ = streetPanel.Children.Add(grid);

            // Column 0 holds the street name (row 0) and caption (row 1); column 1 holds cards
            // spanning both rows.
            _ = grid.AddColumn(System.Windows.GridUnitType.Auto);
            _ = grid.AddColumn(System.Windows.GridUnitType.Star);
            _ = grid.AddRows(2);

            _ = grid.AddTextBlock(_street.Street.ToString().HandPlotViewLoc().ToUpper(), HandPlotView.TitleFont, 0, 0);

            // In big blinds the pot has no unit here; in currency a pot of 12.345 gives 12.35
            // after the abbreviation.
            var potCurrencyAmount = _options.AmountsInBigBlinds
                ? _street.PotInBb.RoundAmountInBb().ToInvariantString()
                : _hand.Currency.ToAbbreviation() + _street.Pot.Rounded(2).ToInvariantString();

            _ = grid.AddTextBlock($"{_street.PlayersCount} {"player".HandPlotViewLoc()}{_street.PlayersCount.GetNumericSuffix(NumericStringKeys.Players, ConfigLanguage.I.Language)}, {potCurrencyAmount}", HandPlotView.CaptionFont, 0, 1);

            if (_street.Street == Streets.Preflop)
            {
                var viewSide = new DockPanel();
                grid.Add(viewSide.WithMargin(32, 0, 0, 0), 1, rowSpan: 2);

                // Hero's cards are added only when GetHerosCards returns non-null.
                var heroCards = _hand.GetHerosCards();
                if (heroCards is not null)
                {
                    var cardsView = HandPlotView.CreateCardsView(heroCards);
                    _ = viewSide.Children.Add(cardsView.AlignLeftCenter());
                    DockPanel.SetDock(cardsView, Dock.Left);
                }

                // As the last child of a DockPanel with the default LastChildFill, the logo takes
                // the remaining space, and its right alignment puts it at the right edge.
                var logo = new Image
                {
                    Source = new BitmapImage(new Uri("pack://application:,,,/ZenreVex;component/Resources/Icons/AltaNor/h2n-logo-handview_preview.png")),
                    Width = 106,
                    Height = 22
                }.AlignRightCenter().WithMargin(32, 0, 0, 0);
                _ = viewSide.Children.Add(logo);
                DockPanel.SetDock(logo, Dock.Right);
            }
            else
            {
                grid.Add(HandPlotView.CreateCardsView(_street.Board).WithMargin(32, 0, 0, 0), 1, rowSpan: 2);
            }

            // A null or empty action list skips the text block, since the null-conditional
            // comparison is then false.
            if (_street.Actions?.Count > 0)
            {
                var actionsTextBlock = new TextBlock
                {
                    TextWrapping = TextWrapping.Wrap,
                    LineStackingStrategy = LineStackingStrategy.BlockLineHeight,
                    LineHeight = HandPlotView.TextFont.FontSize + 7
                }.WithMargin(0, 12, 0, 0);

                _ = streetPanel.Children.Add(actionsTextBlock);

                for (var i = 0; i < _street.Actions.Count; i++)
                {
                    var action = _street.Actions[i];
                    // The last action gets no trailing comma, so three actions read "a, b, c".
                    var isLastAction = i == _street.Actions.Count - 1;

                    switch (action)
                    {
                        case MultipleFoldsActionHandPlotInfo multipleFoldsAction:
                            // A run of folds is shown as one entry such as "3 folds", using the
                            // count's numeric suffix.
                            _ = actionsTextBlock.AddRun($"{multipleFoldsAction.FoldsCount} {"fold".HandPlotViewLoc().ToLower()}{multipleFoldsAction.FoldsCount.GetNumericSuffix(NumericStringKeys.Players, ConfigLanguage.I.Language)}{(isLastAction ? null : ", ")}", HandPlotView.SecondaryTextFont);
                            break;
                        case SingleActionHandPlotInfo singleAction:
                            var nickname = singleAction.Nickname;

                            // Hidden names become the localized "Hero" or a position abbreviation;
                            // singleAction.Nickname keeps the real name for highlighting and
                            // clicks.
                            if (_options.HideNicknames)
                            {
                                var player = _hand.GetPlayer(nickname);
                                nickname = player.IsHero ? "Hero".HandPlotViewLoc() : player.Position.ToPosAbbr(_hand.GameType.TableSize);
                            }

                            string betSize = null;
                            // In big blinds the amount is divided by BBAmount, e.g. 3 with a big
                            // blind of 0.5 gives "6 bb"; otherwise currency plus two decimals. The
                            // all-in tag is appended to either.
                            if (!singleAction.Amount.IsAlmostZero() && _options.ShowBetSizings)
                            {
                                betSize = _options.AmountsInBigBlinds
                                    ? (singleAction.Amount / _hand.GameType.BBAmount).RoundAmountInBb().ToInvariantString() + " bb"
                                    : _hand.Currency.ToAbbreviation() + singleAction.Amount.Rounded(2).ToInvariantString();

                                if (singleAction.IsAllin)
                                {
                                    betSize += " " + "and is all-in".HandPlotViewLoc();
                                }
                            }

                            // The verb is the enum name plus "s", with " to" for raises, so Raise
                            // becomes "Raises to" before the whole phrase is localized.
                            var playerAction = singleAction.Type + "s";
                            if (singleAction.Type == ActionTypes.Raise)
                            {
                                playerAction += " to";
                            }
                            playerAction = playerAction.HandPlotViewLoc();

                            // Unlike the header, a null HighlightedPlayer highlights no action,
                            // since only an exact nickname match counts.
                            var highlighted = _options.HighlightedPlayer == singleAction.Nickname;
                            var run = actionsTextBlock.AddRun(nickname, highlighted ? HandPlotView.HighlitedNicknameFont : HandPlotView.SecondaryTextFont);

                            if (!highlighted)
                            {
                                // The pattern variable is new each iteration, so each run reports
                                // its own actor's real nickname.
                                run.MouseLeftButtonDown += (s, e) => _stateObserver?.OnPlayerHighlighted(singleAction.Nickname);
                                run.Cursor = Cursors.Hand;
                            }

                            // E.g. " calls 6 bb, " follows the name when the action is not the
                            // last.
                            _ = actionsTextBlock.AddRun($" {playerAction} {betSize}{(isLastAction ? null : ", ")}", highlighted ? HandPlotView.HighlightedTextFont : HandPlotView.TextFont);
                            break;
                        default:
                            break;
                    }
                }
            }
        }
    }
}
