/*
 * Holds a collection of tab view models, the selected tab and an orientation flag for a tab strip;
 * adding a tab selects it, and removing one moves the selection to the first remaining tab.
 */
namespace ZenreVex.PopupHudEditor
{
	using System.Collections.ObjectModel;
	using System.Linq;
	using System.Runtime.CompilerServices;
	using System.Windows.Input;
	using global::Common;

	public class TestPopupViewModel : ObservableObject
	{
		/// <summary>
		/// Tabs must be assigned before AddNewTab or RemoveTab runs, since both call into the
		/// collection directly.
		/// </summary>
		private ObservableCollection<TestTabViewModel> _tabs;
		private TestTabViewModel _selectedTab;
		private bool _isVerticalOrientation;
		private ICommand _addNewTabCommand;
		private RelayCommand<TestTabViewModel> _removeTabCommand;

		public ObservableCollection<TestTabViewModel> Tabs
		{
			[MethodImpl(
				MethodImplOptions.NoInlining)]
			get { return _tabs; }
			[MethodImpl(
				MethodImplOptions.NoInlining)]
			set
			{
				_tabs = value;
				RaisePropertyChanged(nameof(Tabs));
			}
		}

		public TestTabViewModel SelectedTab
		{
			[MethodImpl(
				MethodImplOptions.NoInlining)]
			get { return _selectedTab; }
			[MethodImpl(
				MethodImplOptions.NoInlining)]
			set
			{
				_selectedTab = value;
				RaisePropertyChanged(nameof(SelectedTab));
			}
		}

		public bool IsVerticalOrientation
		{
			[MethodImpl(
				MethodImplOptions.NoInlining)]
			get { return _isVerticalOrientation; }
			[MethodImpl(
				MethodImplOptions.NoInlining)]
			set
			{
				_isVerticalOrientation = value;
				RaisePropertyChanged(nameof(IsVerticalOrientation));
			}
		}

		public ICommand AddNewTabCommand
		{
			[MethodImpl(
				MethodImplOptions.NoInlining)]
			get { return _addNewTabCommand; }
			[MethodImpl(
				MethodImplOptions.NoInlining)]
			set { _addNewTabCommand = value; }
		}

		public RelayCommand<TestTabViewModel> RemoveTabCommand
		{
			[MethodImpl(
				MethodImplOptions.NoInlining)]
			get { return _removeTabCommand; }
			[MethodImpl(
				MethodImplOptions.NoInlining)]
			set { _removeTabCommand = value; }
		}
		#region Methods

		[MethodImpl(
			MethodImplOptions.NoInlining)]
		private void AddNewTab()
		{
			// Every new tab gets the same default name, so names are not unique until a tab is
			// renamed.
			var newTab = new TestTabViewModel {TabName = "new tab"};
			Tabs.Add(newTab);
			SelectedTab = newTab;
		}

		[MethodImpl(
			MethodImplOptions.NoInlining)]
		private void RemoveTab(TestTabViewModel tab)
		{
			Tabs.Remove(tab);
			// Selection jumps to the first tab rather than a neighbour, and becomes null once the
			// last tab is removed; Remove on a tab not in the list just returns false and the
			// selection is still reset.
			SelectedTab = Tabs.FirstOrDefault();
		}
		#endregion
	}
}
