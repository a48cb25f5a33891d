using System.Windows.Controls;

namespace ZenreVex.FilterEditor
{
	/// <summary>
	/// The filter editor's view: name, actions per street with the selected action's conditions, and
	/// the hand strength card (DataContext: FilterViewModel).
	/// </summary>
	public partial class FilterView : UserControl
	{
		public FilterView()
		{
			InitializeComponent();
		}
	}
}
