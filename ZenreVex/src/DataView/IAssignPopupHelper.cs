using System.Windows;

namespace ZenreVex.DataView
{
	/// <summary>
	/// A logical element that wires its popups (hover or click) to the view built for it.
	/// </summary>
	public interface IAssignPopupHelper
	{
		void AssignPopup(FrameworkElement element);
	}
}
