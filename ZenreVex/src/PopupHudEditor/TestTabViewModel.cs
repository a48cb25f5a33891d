/*
 * Backs one tab header: its name, whether the header is being edited, and a rename action that
 * only switches the header into edit mode.
 */
namespace ZenreVex.PopupHudEditor
{
	using System.Runtime.CompilerServices;
	using System.Windows.Input;
	using global::Common;

	public class TestTabViewModel : ObservableObject
	{
		private string _tabName;
		private bool _isHeaderInEditMode;
		private ICommand _renameCommand;

		public string TabName
		{
			[MethodImpl(
				MethodImplOptions.NoInlining)]
			get { return _tabName; }
			[MethodImpl(
				MethodImplOptions.NoInlining)]
			set
			{
				_tabName = value;
				RaisePropertyChanged(nameof(TabName));
			}
		}

		public bool IsHeaderInEditMode
		{
			[MethodImpl(
				MethodImplOptions.NoInlining)]
			get { return _isHeaderInEditMode; }
			[MethodImpl(
				MethodImplOptions.NoInlining)]
			set
			{
				_isHeaderInEditMode = value;
				RaisePropertyChanged(nameof(IsHeaderInEditMode));
			}
		}

		public ICommand RenameCommand
		{
			[MethodImpl(
				MethodImplOptions.NoInlining)]
			get { return _renameCommand; }
			[MethodImpl(
				MethodImplOptions.NoInlining)]
			set { _renameCommand = value; }
		}
		#region Methods

		[MethodImpl(
			MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			// Returns TabName so that controls showing the object without a template display the
			// name; a null name yields null.
			return TabName;
		}

		[MethodImpl(
			MethodImplOptions.NoInlining)]
		private void RenameTab()
		{
			// Only enters edit mode; the new name arrives later through the TabName setter, and
			// nothing here leaves edit mode.
			IsHeaderInEditMode = true;
		}
		#endregion
	}
}
