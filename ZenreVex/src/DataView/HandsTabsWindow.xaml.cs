using System.Collections.Generic;
using System.Collections.ObjectModel;
using MaterialDalronexDesign;
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Lists of hands, one tab (HandsTabViewModel) each, in the hands grid.
    /// </summary>
    public partial class HandsTabsWindow : MaterialWindow
	{
		public HandsTabsWindow()
		{
			InitializeComponent();
		}

		public ObservableCollection<HandsTabViewModel> Tabs { get; } = new ObservableCollection<HandsTabViewModel>();

		/// <summary>
		/// Adds a tab of these hands to the open hands tabs window, or to a new one, and shows it.
		/// </summary>
		public static void ShowHands(string header, IEnumerable<ReportHandData> hands)
		{
			var window = AppWindowsHelper.FindWindow(x => x is HandsTabsWindow) as HandsTabsWindow ?? new HandsTabsWindow();
			var tab = new HandsTabViewModel(header);
			window.Tabs.Add(tab);
			window.TabsControl.SelectedItem = tab;
			window.Show();
			window.Activate();
			_ = tab.LoadAsync(hands);
		}
	}
}
