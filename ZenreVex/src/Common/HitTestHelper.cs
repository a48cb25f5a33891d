using System.Windows;
using System.Windows.Input;

namespace ZenreVex.Common
{
	public static class HitTestHelper
	{
		/// <summary>
		/// The element of the application's windows that is under the mouse (for a text element, the
		/// element holding it), or null when the mouse is over none.
		/// </summary>
		public static UIElement GetElementUnderMouse()
		{
			DependencyObject element = Mouse.DirectlyOver as DependencyObject;
			while (element != null && !(element is UIElement))
				element = LogicalTreeHelper.GetParent(element);
			return (UIElement)element;
		}
	}
}
