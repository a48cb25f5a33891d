using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ZenreVex.PopupHudEditor
{
	/// <summary>
	/// The canvas of a stat page: its items at their bounds; a click on the empty canvas clears the
	/// selection, a right click keeps the point where the context menu adds items.
	/// </summary>
	public partial class StatPageView : UserControl
	{
		public StatPageView()
		{
			InitializeComponent();
		}

		private StatPageViewModel ViewModel => DataContext as StatPageViewModel;

		private void ItemsCanvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			if ((e.OriginalSource as FrameworkElement)?.DataContext == ViewModel)
				ViewModel?.OnEmptySpaceClick();
		}

		private void ItemsCanvas_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
		{
			if (ViewModel != null)
				ViewModel.ContextMenuOpenPoint = e.GetPosition(ItemsCanvas);
		}
	}
}
