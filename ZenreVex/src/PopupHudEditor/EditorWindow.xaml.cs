/*
 * Code-behind for the editor window. Its two side panels start at widths read from config, are
 * resized by splitter drags with a minimum width, and have their widths saved when a drag ends.
 * Keyboard shortcuts go to commands on the view model: Ctrl+Z and Ctrl+Y go to undo and redo,
 * while Ctrl+C, Ctrl+X, Ctrl+V and Delete go to the focused stats table. When the window closes,
 * the data context is notified if it observes that, and a collection helper runs once the window
 * is closed.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using Common;
using MaterialDalronexDesign;
using ZenreVex.Common;
using ZenreVex.Config;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;

namespace ZenreVex.PopupHudEditor
{
	/// <summary>
	/// Interaction logic for EditorWindow.xaml
	/// </summary>
	public partial class EditorWindow : MaterialWindow
	{
		/// <summary>
		/// If you change the width of sidepanels to less then this value, changing the languge triggers relayout of the whole view due to some Xceed grid layout magic
		/// </summary>
		const double minViewResizeW = 325;

		public EditorWindow()
		{
			InitializeComponent();
			// A NaN width in config means no width was saved, so the panel falls back to the
			// minimum width as its maximum.
			FiltersTreeView.MaxWidth = double.IsNaN(ConfigPopupHudEditor.I.FiltersTreeWidth) ? minViewResizeW : ConfigPopupHudEditor.I.FiltersTreeWidth;
			PropertiesView.MaxWidth = double.IsNaN(ConfigPopupHudEditor.I.PropertiesPanelWidth) ? minViewResizeW : ConfigPopupHudEditor.I.PropertiesPanelWidth;
			Closing += (s, e) => (DataContext as IParentWindowClosingObserver)?.OnParentWindowClosing();
			Closed += (s, e) => GCHelper.CollectAndLog();
		}
        
		private void PreviewButton_Click(object sender, RoutedEventArgs e)
        {

        }

		private void newTableButton_Click(object sender, RoutedEventArgs e)
		{
			newTablePopup.IsOpen = true;
		}

		private void EditorViewRoot_KeyDown(object sender, RoutedEventArgs e)
		{
			// Keys typed into ordinary text boxes are left alone so text editing keeps its own
			// shortcuts. Text boxes bound to a TextCellContentViewModel still get the editor
			// shortcuts.
			if (e.OriginalSource is TextBox && !((e.OriginalSource as FrameworkElement).DataContext is TextCellContentViewModel))
				return;
			EditorViewModel vm = DataContext as EditorViewModel;
			KeyEventArgs keyArgs = e as KeyEventArgs;
			Key key = keyArgs.Key;
			if (Keyboard.Modifiers == ModifierKeys.Control && key == Key.Z)
			{
				if(vm.UndoCommand.CanExecute(null))
					vm.UndoCommand.Execute(null);
			}
			else if(Keyboard.Modifiers == ModifierKeys.Control && key == Key.Y)
			{
				if(vm.RedoCommand.CanExecute(null))
					vm.RedoCommand.Execute(null);
			}
			// Copy, cut, paste and clear apply only while a stats table on the selected page has
			// focus.
			if (vm.SelectedPopup?.SelectedStatPage?.FocusedStatsTable != null)
			{
				if (Keyboard.Modifiers == ModifierKeys.Control && keyArgs.Key == Key.C)
				{
					if (vm.SelectedPopup.SelectedStatPage.FocusedStatsTable.CopyCommand.CanExecute(null))
						vm.SelectedPopup.SelectedStatPage.FocusedStatsTable.CopyCommand.Execute(null);
				}
				else if (Keyboard.Modifiers == ModifierKeys.Control && keyArgs.Key == Key.X)
				{
					if (vm.SelectedPopup.SelectedStatPage.FocusedStatsTable.CutCommand.CanExecute(null))
						vm.SelectedPopup.SelectedStatPage.FocusedStatsTable.CutCommand.Execute(null);
				}
				else if (Keyboard.Modifiers == ModifierKeys.Control && keyArgs.Key == Key.V)
				{
					if (vm.SelectedPopup.SelectedStatPage.FocusedStatsTable.PasteCommand.CanExecute(null))
						vm.SelectedPopup.SelectedStatPage.FocusedStatsTable.PasteCommand.Execute(null);
				}
				else if (keyArgs.Key == Key.Delete)
				{
					if (vm.SelectedPopup.SelectedStatPage.FocusedStatsTable.ClearCommand.CanExecute(null))
						vm.SelectedPopup.SelectedStatPage.FocusedStatsTable.ClearCommand.Execute(null);
				}
			}
			// This runs regardless of the branches above, so with a focused table, Delete both
			// clears the table and deletes the page's selected items.
			if (keyArgs.Key == Key.Delete)
				vm.RootPopup?.SelectedStatPage?.DeleleSelectedItemsCommand.Execute(null);
		}

        private void PopupPropertiesResizing_DragDelta(object sender, DragDeltaEventArgs e)
        {
			// The properties panel grows when the splitter moves left, so the change is
			// subtracted. For example, with a maximum of 400, a drag of -50 gives 450, and a drag
			// of +100 gives 325, because 300 is raised to the minimum.
			PropertiesView.MaxWidth = Math.Max(minViewResizeW, PropertiesView.MaxWidth - e.HorizontalChange);
			// Width stays NaN (auto) until set. Only an explicit width is clamped between the
			// minimum and the new maximum.
			if (!double.IsNaN(PropertiesView.Width))
				PropertiesView.Width = Math.Max(minViewResizeW, Math.Min(PropertiesView.MaxWidth, PropertiesView.Width - e.HorizontalChange));
        }

        private void FiltersTreeResizing_DragDelta(object sender, DragDeltaEventArgs e)
        {
			// The filters tree grows when the splitter moves right, so the change is added.
			FiltersTreeView.MaxWidth = Math.Max(minViewResizeW, FiltersTreeView.MaxWidth + e.HorizontalChange);
			if (!double.IsNaN(FiltersTreeView.Width))
				FiltersTreeView.Width = Math.Max(minViewResizeW, Math.Min(FiltersTreeView.MaxWidth, FiltersTreeView.Width + e.HorizontalChange));
        }
		
		private void PopupPropertiesResizing_DragCompleted(object sender, DragCompletedEventArgs e)
		{
			// If Width was never set, NaN is saved, and the constructor reads that as no saved
			// width.
			ConfigPopupHudEditor.I.PropertiesPanelWidth = PropertiesView.Width;
			ConfigPopupHudEditor.I.Save();
		}

		private void FiltersTreeResizing_DragCompleted(object sender, DragCompletedEventArgs e)
		{
			ConfigPopupHudEditor.I.FiltersTreeWidth = FiltersTreeView.Width;
			ConfigPopupHudEditor.I.Save();
		}
	}
}
