using System;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common
{
	/// <summary>
	/// Panel without rows or columns: every child is laid over the whole panel, as in a one-cell
	/// Grid.
	/// </summary>
	public class SimpleGrid : Panel
	{
		protected override Size MeasureOverride(Size availableSize)
		{
			var result = new Size();
			foreach (UIElement child in InternalChildren)
			{
				child.Measure(availableSize);
				result.Width = Math.Max(result.Width, child.DesiredSize.Width);
				result.Height = Math.Max(result.Height, child.DesiredSize.Height);
			}
			return result;
		}

		protected override Size ArrangeOverride(Size finalSize)
		{
			foreach (UIElement child in InternalChildren)
				child.Arrange(new Rect(finalSize));
			return finalSize;
		}
	}
}
