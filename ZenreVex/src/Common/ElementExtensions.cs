using System.Windows;
using System.Windows.Controls;
using Common;

namespace ZenreVex.Common
{
	/// <summary>
	/// Builds views inline: grid.AddRow(GridUnitType.Auto).Add(child, column, row), borders with
	/// their options, and so on.
	/// </summary>
	public static class ElementExtensions
	{
		public static Grid AddRow(this Grid grid, GridUnitType unitType, double value = 1)
		{
			grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(value, unitType) });
			return grid;
		}

		public static Grid AddColumn(this Grid grid, GridUnitType unitType, double value = 1)
		{
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(value, unitType) });
			return grid;
		}

		/// <summary>
		/// Adds the child at the column and row with its spans; a FrameworkElement also gets the left
		/// margin.
		/// </summary>
		public static Grid Add(this Grid grid, UIElement child, int column = 0, int row = 0, double leftMargin = 0, int columnSpan = 1, int rowSpan = 1)
		{
			Grid.SetColumn(child, column);
			Grid.SetRow(child, row);
			Grid.SetColumnSpan(child, columnSpan);
			Grid.SetRowSpan(child, rowSpan);
			if (leftMargin != 0 && child is FrameworkElement element)
				element.Margin = new Thickness(leftMargin, element.Margin.Top, element.Margin.Right, element.Margin.Bottom);
			grid.Children.Add(child);
			return grid;
		}

		public static T WithBorderOptions<T>(this T border, BorderOptions options) where T : Border
		{
			if (options == null)
				return border;
			border.BorderThickness = options.BorderThickness;
			border.BorderBrush = options.Brush?.ToBrush();
			return border;
		}

		public static WrapPanel PackedIntoWrapPanel(this UIElement element)
		{
			return new WrapPanel { Children = { element } };
		}
	}
}
