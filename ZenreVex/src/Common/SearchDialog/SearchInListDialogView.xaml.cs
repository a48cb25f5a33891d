using System.Windows.Controls;

namespace ZenreVex.Common.SearchDialog
{
	/// <summary>
	/// A search box over the list of found items; Enter or a double click picks, Escape cancels.
	/// </summary>
	public partial class SearchInListDialogView : UserControl
	{
		public SearchInListDialogView()
		{
			InitializeComponent();
		}
	}
}
