/*
 * Builds a WPF grid that draws a poker hand plot from a HandPlotInfo and a shared HandPlotOptions,
 * picking the expanded or collapsed layout from the options. The collapsed layout stacks a header,
 * one row per street, a showdown section and a row of buttons. The header, street and showdown
 * views get this grid as their owner. Highlighting a player stores the nickname in the shared
 * options and rebuilds the whole grid from scratch.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Poker;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.DataView
{
	public partial class HandPlotView : Grid, IHandPlotViewStateObserver
	{
		#region Static Methods

		public static FrameworkElement CreateCardsView(string cards)
		{
			return CreateCardsView(cards.GetCards());
		}

		public static FrameworkElement CreateCardsView(List<Card> cards)
		{
			// The first card gets no left margin and each later card gets 5, so three cards get
			// left margins 0, 5 and 5. An empty list never runs the lambda, so First is never
			// called and the panel stays empty.
			return new StackPanel { Orientation = Orientation.Horizontal }.WithChildren(cards.Select(x => new CardView(x) { CardWidth = 22.0 }.WithMargin(cards.First() == x ? 0 : 5, 0, 0, 0)).ToArray());
		}

		#endregion Static Methods


		#region Static Fields

		/// <summary>
		/// These font presets are shared by the hand plot views. Colours in #AARRGGBB form carry
		/// alpha first, so #50FFFFFF is white drawn partly transparent.
		/// </summary>
		public static FontOptions TextFont = new FontOptions("white", 16);
		public static FontOptions SecondaryTextFont = new FontOptions("#50FFFFFF", 16);
		public static FontOptions CaptionFont = new FontOptions("#656565", 14);
		public static FontOptions HighlightedTextFont = new FontOptions("#31c95a", 16);
		public static FontOptions HighlitedNicknameFont = new FontOptions("#31c95a", 16)
		{
			IsUnderlined = true,
			UnderlineOffset = 3.0,
			UnderlineOpacity = 0.3
		};
		public static FontOptions WonTextFont = new FontOptions("#31c95a", 14);
		public static FontOptions LostTextFont = new FontOptions("#ff1616", 14);
		public static FontOptions TitleFont = new FontOptions("white", 18) { IsBold = true };
		public static FontOptions ButtonsFont = new FontOptions("#80FFFFFF", 14);

		#endregion Static Fields


		#region Fields

		private readonly HandPlotInfo handPlotInfo;
		private readonly HandPlotOptions handPlotOptions;

		private HandPlotHeaderView Header;

		public bool IsExpandedView;

		#endregion Fields


		#region Methods

		/// <summary>
		/// Rows, columns and children are cleared first so that a rebuild never adds a second copy
		/// of the layout to the old one.
		/// </summary>
		private void Repopulate()
		{
			this.Children.Clear();
			this.RowDefinitions.Clear();
			this.ColumnDefinitions.Clear();

			if (handPlotOptions.IsExpandedView)
			{
				PopulateExpandedView();
				return;
			}

			this.PopuplateCollapsedView();
		}

		public void PopuplateCollapsedView()
		{
			this.AddRowsAutoHeight(3);

			Header = new HandPlotHeaderView(handPlotInfo, handPlotOptions, this);
			this.AddChild(Header.WithMargin(20, 20, 20, 20));
			Header.Populate();

			// Each later child goes into the row just appended, at index RowDefinitions.Count - 1,
			// so the sections stack in the order they are added.
			foreach (var info in handPlotInfo.StreetInfos)
			{
				this.AddRowAutoHeight();

				var streetView = new HandPlotStreetView(info, handPlotOptions, handPlotInfo, this);
				this.AddChild(streetView, 0, this.RowDefinitions.Count - 1);
				streetView.Populate();
			}

			HandPlotShowdownView showdownView = new HandPlotShowdownView(handPlotInfo, handPlotOptions, this).WithMargin(20, 20, 20, 20);
			this.AddRowAutoHeight();
			this.AddChild(showdownView, 0, this.RowDefinitions.Count - 1);
			showdownView.Populate();

			var buttonsGrid = new Grid().WithMargin(20, 0, 20, 20);
			this.AddRowAutoHeight();
			this.AddChild(buttonsGrid, 0, this.RowDefinitions.Count - 1);

			// Two auto-width columns hold the link and copy buttons at indices 0 and 1. The star
			// column gives the text button at index 2 the rest of the width.
			buttonsGrid.AddColumn(GridUnitType.Auto);
			buttonsGrid.AddColumn(GridUnitType.Auto);
			buttonsGrid.AddColumn(GridUnitType.Star);

			buttonsGrid.AddChild(new HandPlotLinkButton(handPlotInfo));
			buttonsGrid.AddChild(new HandPlotCopyButton(handPlotInfo).WithMargin(8, 0, 0, 0), 1);
			buttonsGrid.AddChild(new HandPlotTextButton(handPlotInfo).WithMargin(8, 0, 0, 0), 2);
		}

		/// <summary>
		/// This always builds the collapsed layout, whatever IsExpandedView in the options says.
		/// </summary>
		public void SwitchToCollapsedView()
		{
			this.Children.Clear();
			this.RowDefinitions.Clear();
			this.ColumnDefinitions.Clear();

			PopuplateCollapsedView();
		}

		public void SwitchToExpandedView()
		{
			this.RowDefinitions.Clear();
			this.ColumnDefinitions.Clear();
			this.Children.Clear();
			PopulateExpandedView();
		}

		/// <summary>
		/// The nickname is written into the shared options before Repopulate, so the rebuilt child
		/// views read the new highlight.
		/// </summary>
		public void OnPlayerHighlighted(string nickname)
		{
			handPlotOptions.HighlightedPlayer = nickname;
			Repopulate();
		}

		#endregion Methods
	}
}
