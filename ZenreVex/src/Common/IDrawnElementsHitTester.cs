using System.Windows;

namespace ZenreVex.Common
{
	/// <summary>
	/// A control that draws its elements itself and tells which of them lies at a point.
	/// </summary>
	public interface IDrawnElementsHitTester
	{
		/// <summary>
		/// The drawn element at the point (in the control's coordinates), or null.
		/// </summary>
		object GetHitedDrawnElement(Point point);
	}
}
