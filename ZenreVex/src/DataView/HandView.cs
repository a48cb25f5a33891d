using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataView.HandList;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ZenreVex.Replayer;

namespace ZenreVex.DataView
{
    /// <summary>
    /// One hand drawn as text and cards: the player in focus with his group, cards and stack, each
    /// street's board, pot and actions, then the players at showdown, in the colours, font sizes
    /// and layout of a ConfigHandView.
    /// </summary>
    public class HandView : UserControl
    {
        private readonly HandViewProps _props;
        private readonly ConfigHandView _config;

        public HandView(HandViewProps props)
        {
            _props = props;
            // Falls back to the shared hand view settings when the props carry none.
            _config = props.Config ?? ConfigHandView.I;
            Background = _config.BackgroundColor.ToBrush();
            Padding = new Thickness(4);
            Content = CreateContent();
            if (props.AssignReplayer)
            {
                Cursor = Cursors.Hand;
                MouseLeftButtonUp += (s, e) => OpenReplayer();
            }
            // Hands not stored in the database (id 0) get no mark menu.
            if (Hand.IdInDatabase != 0)
                ContextMenu = CreateMarkMenu();
        }

        public HandView(Hand hand, string hero) : this(HandViewProps.Create(hand).Player(hero).Build())
        {
        }

        public Hand Hand => _props.Hand;

        /// <summary>
        /// Replays the hand; the replayer steps through the hands of the list it was shown in, when it has one.
        /// </summary>
        private void OpenReplayer()
        {
            // Hands without a database id are left out. Without a list, Hands is null and only the
            // given hand is passed.
            var hands = _props.ReplayerHandList?.Where(x => x.Hand.IdInDatabase > 0)
                .Select(x => new HandIdViewPropsBuilder(x.Hand.IdInDatabase).Player(x.PlayerInFocus).Group(x.Group).Build()).ToList();
            ReplayerWindow.Create(new ReplayerViewProps { Hands = hands, Hand = Hand, Player = _props.PlayerInFocus, Options = { ShowHud = true } }).Show();
        }

        private UIElement CreateContent()
        {
            var root = new StackPanel();
            // Looks up the named player first, then the hero from the settings. If neither is
            // found, the focus row is not drawn.
            var focus = Hand.Players.FirstOrDefault(x => x.Nickname == _props.PlayerInFocus) ?? Hand.HeroPlayerByConfig;
            var group = _props.Group?.Abbreviation == null ? null : Text(_props.Group.Abbreviation, _config.GroupColor, _config.GroupFontSize);
            // The three placements exclude one another, so the group is added once. It goes above
            // everything when set above, or when there is no focus row and it is not set under. It
            // goes beside the position in the focus row otherwise, and below that row when set
            // under.
            var groupBeside = focus != null && !_config.IsGroupAboveBoardCards && !_config.IsGroupUnderBoardCards;
            if (group != null && !groupBeside && !_config.IsGroupUnderBoardCards)
                root.Children.Add(group);

            if (focus != null)
            {
                var row = Stack(true);
                // Blinds and ante are joined with one space. When both are off the text is empty
                // and no info block is added.
                var info = string.Join(" ", new[]
                {
                    _config.ShowBlindsLevelBeforeCards ? $"{Hand.SBAmount.ToStringWithComma()}/{Hand.BBAmount.ToStringWithComma()}" : null,
                    _config.ShowAnte && Hand.Ante > 0 ? $"ante {Hand.Ante.ToStringWithComma()}" : null
                }.Where(x => x != null));
                if (info.Length > 0)
                    row.Children.Add(Text(info, _config.InfoColor, _config.InfoFontSize));
                if (group != null && groupBeside)
                    row.Children.Add(group);
                row.Children.Add(Text(focus.Position.ToPosAbbr(Hand.TableSize), PositionColor(focus.Position), _config.HerosActionFontSize, _config.IsHerosActionBold));
                row.Children.Add(Cards(focus.PocketCards?.ListCards));
                var stack = Money(focus.InitialStacksize);
                // The effective stack comes from the focus player's first action on any street.
                // With no action, only the starting stack is shown.
                var firstAction = Hand.StreetDatas.SelectMany(x => x.Actions).FirstOrDefault(x => x.Player == focus);
                if (_config.ShowEffStacksize && firstAction != null)
                    stack += $" (eff {Money(firstAction.EffStacksize)})";
                row.Children.Add(Text(stack, _config.InfoColor, _config.StacksizeFontSize));
                root.Children.Add(row);
            }
            if (group != null && _config.IsGroupUnderBoardCards)
                root.Children.Add(group);

            // The pot shown with a street's board is the pot from the end of the street before.
            // For example, a preflop pot of 3 shows as 3 beside the flop. A street with no data
            // keeps the last known pot.
            var streets = Stack(_config.IsAllActionInOneRow);
            double pot = 0;
            foreach (var street in new[] { Streets.Preflop, Streets.Flop, Streets.Turn, Streets.River })
            {
                var data = Hand.StreetDatas.FirstOrDefault(x => x.Street == street);
                // Preflop never has a board. Streets with no data and no board cards get no row.
                var board = street != Streets.Preflop && Hand.Board != null && !Hand.Board.IsEmptyOnStreet(street) ? Hand.Board.GetStreetCards(street) : null;
                if (data == null && board == null)
                    continue;
                var row = Stack(true);
                row.Margin = new Thickness(0, 2, 8, 2);
                if (board != null)
                    row.Children.Add(Board(board, pot));
                // Horizontal unless IsEveryActionInOneRow is set, in which case each action goes
                // on its own line.
                var actions = Stack(!_config.IsEveryActionInOneRow);
                foreach (var action in data?.Actions ?? new List<ActionInHand>())
                    actions.Children.Add(Action(action, action.Player == focus));
                row.Children.Add(actions);
                streets.Children.Add(row);
                pot = data?.Pot ?? pot;
            }
            root.Children.Add(streets);

            // Lists players who went to showdown or collected anything, in seat-list order.
            foreach (var player in Hand.Players.Where(x => x.WentToSd || x.Collected > 0))
            {
                var row = Stack(true);
                row.Children.Add(Text(player.Position.ToPosAbbr(Hand.TableSize), PositionColor(player.Position), _config.ActionFontSize));
                row.Children.Add(Cards(player.PocketCards?.ListCards));
                if (player.Collected > 0)
                    row.Children.Add(Text($"wins {Money(player.Collected)}", _config.PotColor, _config.PotFontSize));
                root.Children.Add(row);
            }
            return root;
        }

        /// <summary>
        /// Marks the hand for review, or unmarks it when it is marked (always in the marked hands'
        /// list).
        /// </summary>
        private ContextMenu CreateMarkMenu()
        {
            var item = new MenuItem();
            var menu = new ContextMenu { Items = { item } };
            // In the marked hands' list a hand counts as marked, so the item there always unmarks.
            // Without a registered provider, the item does nothing.
            bool IsMarked() => _props.IsMarkedHandsList || Workflow.Get<IMarkedHandsProvider>()?.IsMarked(Hand) == true;
            // The header is worked out each time the menu opens, so it matches the current mark
            // state.
            menu.Opened += (s, e) => item.Header = IsMarked() ? "Unmark hand" : "Mark hand";
            item.Click += (s, e) =>
            {
                if (IsMarked())
                    Workflow.Get<IMarkedHandsProvider>()?.Unmark(Hand);
                else
                    Workflow.Get<IMarkedHandsProvider>()?.Mark(Hand);
            };
            return menu;
        }

        private UIElement Board(List<Card> cards, double pot)
        {
            var potView = Text(_config.IsPotInScopes ? $"({Money(pot)})" : Money(pot), _config.PotColor, _config.PotFontSize);
            // The pot sits beside the cards only when neither above nor under is chosen. It
            // follows the cards in every case except above.
            var panel = Stack(!_config.IsPotAboveBoardCards && !_config.IsPotUnderBoardCards);
            if (_config.IsPotAboveBoardCards)
                panel.Children.Add(potView);
            panel.Children.Add(Cards(cards));
            if (!_config.IsPotAboveBoardCards)
                panel.Children.Add(potView);
            return panel;
        }

        private UIElement Action(ActionInHand action, bool isHero)
        {
            // Zero or negative amounts show no number, e.g. "BTN fold" or "CO raise 6 all-in".
            var amount = _config.ToNotShowAmount || action.Amount <= 0 ? null : " " + Money(action.Amount);
            var text = $"{action.Player.Position.ToPosAbbr(Hand.TableSize)} {action.Type.ToString().ToLowerInvariant()}{amount}{(action.IsAllin ? " all-in" : null)}";
            return Text(text, PositionColor(action.Player.Position), isHero ? _config.HerosActionFontSize : _config.ActionFontSize, isHero && _config.IsHerosActionBold);
        }

        private UIElement Cards(IEnumerable<Card> cards)
        {
            var panel = Stack(true);
            foreach (var card in cards ?? Enumerable.Empty<Card>())
            {
                panel.Children.Add(new Border
                {
                    Width = _config.CardsWidth,
                    Height = _config.CardsWidth * 1.4,
                    Margin = new Thickness(0, 0, 2, 0),
                    CornerRadius = new CornerRadius(2),
                    Background = SuitColor(card.Suit).ToBrush(),
                    Child = new TextBlock
                    {
                        Text = card.Abbreviation.Substring(0, 1),
                        Foreground = _config.CardsAbbreviationForeground.ToBrush(),
                        FontSize = _config.CardsWidth * 0.6,
                        FontWeight = FontWeights.Bold,
                        HorizontalAlignment = HorizontalAlignment.Center,
                        VerticalAlignment = VerticalAlignment.Center
                    }
                });
            }
            panel.Margin = new Thickness(0, 0, 4, 0);
            return panel;
        }

        /// <summary>
        /// An amount in big blinds when AmountInBB is set, else in chips or money.
        /// </summary>
        private string Money(double amount) =>
            _config.AmountInBB ? (amount / Hand.BBAmount).RoundAmountInBb().ToInvariantString() + " BB" : amount.ToStringWithComma();

        private string SuitColor(Suits suit) => suit switch
        {
            Suits.Hearts => _config.HeartsColor,
            Suits.Spades => _config.SpadesColor,
            Suits.Diamonds => _config.DiamondsColor,
            _ => _config.ClubsColor
        };

        /// <summary>
        /// BB and any position not listed use the BB colour.
        /// </summary>
        private string PositionColor(Positions position) => position switch
        {
            Positions.UTG => _config.UtgColor,
            Positions.UTG1 => _config.Utg1Color,
            Positions.UTG2 => _config.Utg2Color,
            Positions.MP => _config.MpColor,
            Positions.MP1 => _config.Mp1Color,
            Positions.MP2 => _config.Mp2Color,
            Positions.CO => _config.COColor,
            Positions.BTN => _config.BtnColor,
            Positions.SB => _config.SBColor,
            Positions.Straddle => _config.StraddleColor,
            _ => _config.BBColor
        };

        private static StackPanel Stack(bool horizontal) =>
            new StackPanel { Orientation = horizontal ? Orientation.Horizontal : Orientation.Vertical };

        private static TextBlock Text(string text, string color, double fontSize, bool bold = false) => new TextBlock
        {
            Text = text,
            Foreground = color.ToBrush(),
            FontSize = fontSize,
            FontWeight = bold ? FontWeights.Bold : FontWeights.Normal,
            Margin = new Thickness(0, 0, 4, 0),
            VerticalAlignment = VerticalAlignment.Center
        };
    }
}
