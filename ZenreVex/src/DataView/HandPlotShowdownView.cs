/*
 * Builds the showdown or result section of a hand view: a title, then a two-column grid with one
 * cell per player result, filled row by row. Each cell shows the player's cards if they are known,
 * the nickname, the hand value if there is one, and a won or lost line whose amount is given in
 * big blinds or in currency. Clicking a nickname that isn't already highlighted reports that
 * player to the observer. The constructor only stores its inputs, so Populate must be called to
 * build any content.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.DataView {
	public class HandPlotShowdownView : StackPanel {
		private readonly HandPlotInfo hand;
		private readonly HandPlotOptions opts;
		private readonly IHandPlotViewStateObserver observer;

		public HandPlotShowdownView(HandPlotInfo hand, HandPlotOptions opts, IHandPlotViewStateObserver observer) {
			this.hand = hand;
			this.opts = opts;
			this.observer = observer;
		}

		public void Populate() {
			Children.Add(new TextBlock { Text = HandPlotViewLocalizerExtensions.HandPlotViewLoc(hand.Showdown.HasShowdown ? "Showdown" : "Result").ToUpper() }.WithFontOptions(HandPlotView.TitleFont));

			var grid = new Grid().WithMargin(0, 12, 0, 0);
			Children.Add(grid);
			grid.AddColumn(System.Windows.GridUnitType.Star);
			grid.AddColumn(System.Windows.GridUnitType.Star);

			for (var i = 0; i < hand.Showdown.PlayerResults.Count; i++) {
				var player = hand.Showdown.PlayerResults[i];

				// Each even index starts a new auto-height row, so the current row is always the
				// last one.
				if (i % 2 == 0) {
					grid.AddRow(GridUnitType.Auto);
				}

				var border = new Border();
				grid.AddChild(border, i % 2, grid.RowDefinitions.Count - 1, 0);

				// Draws lines only between cells, never on the outer edges. With 3 players, cell 0
				// gets right and bottom lines, cell 1 gets left, and cell 2 gets top and right.
				border.BorderThickness = new Thickness(
					i % 2 == 0 ? 0 : 1,
					i / 2 == 0 ? 0 : 1,
					i % 2 == 1 || hand.Showdown.PlayerResults.Count == 1 ? 0 : 1,
					i + 2 >= hand.Showdown.PlayerResults.Count ? 0 : 1
				);
				border.BorderBrush = "#2F2F2F".ToBrush();
				// Padding follows the same rule as the border, adding space only next to an inner
				// line.
				border.Padding = new Thickness(
					i % 2 == 0 ? 0 : 23,
					i / 2 == 0 ? 0 : 20,
					i % 2 == 1 ? 0 : 20,
					i + 2 >= hand.Showdown.PlayerResults.Count ? 0 : 20
				);

				var panel = new StackPanel();
				border.Child = panel;

				AddPlayer(player, panel);
			}
		}

		/// <summary>
		/// When cards are known, the cell becomes horizontal, with the cards on the left and the
		/// text stacked in a nested panel. The returned panel is not used by Populate.
		/// </summary>
		private StackPanel AddPlayer(PlayerResultHandPlotInfo player, StackPanel eventPanel) {
			StackPanel panel;

			if (player.HasKnownCards) {
				eventPanel.Orientation = Orientation.Horizontal;
				eventPanel.AddChild(HandPlotView.CreateCardsView(player.PocketCards).WithMargin(0, 5, 0, 0).AlignLeftTop());

				panel = eventPanel.AddChild(new StackPanel()).WithMargin(8, 0, 0, 0);
			} else {
				panel = eventPanel;
			}

			bool highlighted = opts.HighlightedPlayer == player.Nickname;

			TextBlock nicknameValue = panel.AddChild(new TextBlock { Text = player.Nickname });
			TextBlock nickname = nicknameValue.WithFontOptions(highlighted ? HandPlotView.HighlitedNicknameFont : HandPlotView.SecondaryTextFont);

			if (player.HandValue.HasValue) {
				panel.AddChild(new TextBlock { Text = HandPlotViewLocalizerExtensions.HandPlotViewLoc(player.HandValue.ToString()) }.WithFontOptions(HandPlotView.CaptionFont));
			}

			// Only nicknames that aren't highlighted can be clicked.
			if (!highlighted) {
				nickname.MouseLeftButtonDown += (s, e) => observer.OnPlayerHighlighted(player.Nickname);
				nickname.Cursor = Cursors.Hand;
			}

			string text = HandPlotViewLocalizerExtensions.HandPlotViewLoc(player.IsWinner ? "Won" : "Lost");

			// An amount near zero is left out. The absolute value is used because Won or Lost
			// already gives the sign. For example, −3 with a big blind of 0.5 becomes 6 before
			// rounding, followed by "bb".
			if (!player.AmountWon.IsAlmostZero()) {
				if (opts.AmountsInBigBlinds) {
					text += " " + (System.Math.Abs(player.AmountWon) / hand.GameType.BBAmount).RoundAmountInBb().ToInvariantString() + " bb";
				} else {
					text += " " + hand.Currency.ToAbbreviation() + System.Math.Abs(player.AmountWon).Rounded().ToInvariantString();
				}
			}

			panel.AddTextBlock(text).WithFontOptions(player.IsWinner ? HandPlotView.WonTextFont : HandPlotView.LostTextFont);

			// This runs after every text line has been added, so each direct TextBlock child gets
			// a line height of its font size plus 5.
			foreach (var block in panel.Children.OfType<TextBlock>()) {
				block.LineStackingStrategy = LineStackingStrategy.BlockLineHeight;
				block.LineHeight = block.FontSize + 5;
			}

			return eventPanel;
		}
	}
}
