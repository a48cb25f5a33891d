using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using ZenreVex.Common;
using ZenreVex.Localization;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
	/// <summary>
	/// The word forms a count can need.
	/// </summary>
	public enum NumericStringKeys
	{
		Players
	}

	/// <summary>
	/// Builds the data views inline: grid rows, children and text blocks placed at a column and
	/// row, runs, alignment and margins; and the texts they show.
	/// </summary>
	public static class DataViewExtensions
	{
		public static Grid AddRowAutoHeight(this Grid grid) => grid.AddRow(GridUnitType.Auto);

		public static Grid AddRowsAutoHeight(this Grid grid, int count)
		{
			for (var i = 0; i < count; i++)
				grid.AddRowAutoHeight();
			return grid;
		}

		public static Grid AddRows(this Grid grid, int count) => grid.AddRowsAutoHeight(count);

		/// <summary>
		/// Places the child at the column and row with its spans (see ElementExtensions.Add) and
		/// returns the child.
		/// </summary>
		public static T AddChild<T>(this Grid grid, T child, int column = 0, int row = 0, double leftMargin = 0, int columnSpan = 1, int rowSpan = 1) where T : UIElement
		{
			grid.Add(child, column, row, leftMargin, columnSpan, rowSpan);
			return child;
		}

		public static T AddChild<T>(this Panel panel, T child) where T : UIElement
		{
			panel.Children.Add(child);
			return child;
		}

		public static TextBlock AddTextBlock(this Grid grid, string text, FontOptions font, int column = 0, int row = 0, int columnSpan = 1)
		{
			return grid.AddChild(new TextBlock { Text = text }.WithFontOptions(font), column, row, columnSpan: columnSpan);
		}

		public static TextBlock AddTextBlock(this Panel panel, string text)
		{
			return panel.AddChild(new TextBlock { Text = text });
		}

		public static Run AddRun(this TextBlock textBlock, string text, FontOptions font)
		{
			var run = new Run(text).WithFontOptions(font);
			textBlock.Inlines.Add(run);
			return run;
		}

		public static TextBlock WithInlines(this TextBlock textBlock, params Inline[] inlines)
		{
			textBlock.Inlines.AddRange(inlines);
			return textBlock;
		}

		public static T AlignLeftTop<T>(this T element) where T : FrameworkElement => element.Align(HorizontalAlignment.Left, VerticalAlignment.Top);

		public static T AlignLeftCenter<T>(this T element) where T : FrameworkElement => element.Align(HorizontalAlignment.Left, VerticalAlignment.Center);

		public static T AlignRightCenter<T>(this T element) where T : FrameworkElement => element.Align(HorizontalAlignment.Right, VerticalAlignment.Center);

		private static T Align<T>(this T element, HorizontalAlignment horizontal, VerticalAlignment vertical) where T : FrameworkElement
		{
			element.HorizontalAlignment = horizontal;
			element.VerticalAlignment = vertical;
			return element;
		}

		public static bool IsDefault(this Thickness thickness) => thickness == default;

		/// <summary>
		/// Rounded to cents.
		/// </summary>
		public static double Rounded(this double value) => global::Common.NumberExtensions.Rounded(value, 2);

		/// <summary>
		/// The ending of the word counted: English adds "s" to all but one; Russian takes "", "а"
		/// or "ов" as the count asks (1 игрок, 2 игрока, 5 игроков).
		/// </summary>
		public static string GetNumericSuffix(this int count, NumericStringKeys key, Language language)
		{
			if (language == Language.English)
				return count == 1 ? "" : "s";
			var lastTwo = count % 100;
			var last = count % 10;
			if (lastTwo >= 11 && lastTwo <= 14 || last == 0 || last >= 5)
				return "ов";
			return last == 1 ? "" : "а";
		}

		/// <summary>
		/// The name of the room's fast-fold pool.
		/// </summary>
		public static string GetZoomName(this Rooms room)
		{
			switch (room)
			{
				case Rooms.PokerStars: return "Zoom";
				case Rooms.PartyPoker: return "FastForward";
				case Rooms.Pacific: return "Snap";
				case Rooms.GGNet: return "Rush & Cash";
				case Rooms.Winamax: return "Go Fast";
				default: return "Fast Fold";
			}
		}

		/// <summary>
		/// Removes the count last items.
		/// </summary>
		public static void RemoveLast<T>(this IList<T> list, int count)
		{
			for (var i = 0; i < count && list.Count > 0; i++)
				list.RemoveAt(list.Count - 1);
		}

		/// <summary>
		/// The text cut to the length, ending in "..." when cut.
		/// </summary>
		public static string CutOverflow(this string text, int length)
		{
			return text == null || text.Length <= length ? text : text.Substring(0, length - 3) + "...";
		}

		/// <summary>
		/// Each word's first letter upper-cased; words are split by spaces and hyphens, other
		/// letters stay ("all-in" gives "All-In", "TwoPair" stays).
		/// </summary>
		public static string ToTitleCase(this string text)
		{
			return new string(text.Select((c, i) => i == 0 || text[i - 1] == ' ' || text[i - 1] == '-' ? char.ToUpper(c) : c).ToArray());
		}
	}
}
