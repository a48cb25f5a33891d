using System.Collections.Generic;
using System.Windows.Media;
using Common;

namespace ZenreVex.DataView
{
	/// <summary>
	/// Frozen brushes by colour string, so drawing many cells creates each brush once.
	/// </summary>
	public class BrushCache
	{
		private readonly Dictionary<string, Brush> _brushes = new Dictionary<string, Brush>();

		public Brush GetBrush(string color)
		{
			if (color == null)
				return null;

			lock (_brushes)
			{
				if (!_brushes.TryGetValue(color, out var brush))
				{
					brush = color.ToBrush();
					_brushes.Add(color, brush);
				}
				return brush;
			}
		}
	}
}
