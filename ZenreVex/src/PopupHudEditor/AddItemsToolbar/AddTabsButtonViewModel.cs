using System.Windows.Input;
using Common;

namespace ZenreVex.PopupHudEditor.AddItemsToolbar
{
    /// <summary>
    /// Toolbar button that adds a tabs container (a popup with pages) to the editor's selected stat page.
    /// </summary>
    public class AddTabsButtonViewModel : ObservableObject
    {
        public AddTabsButtonViewModel(EditorViewModel editor)
        {
            Command = new RelayCommand(() => editor.SelectedPopup.SelectedStatPage.AddTabsInCenterCommand.Execute(null), () => editor.SelectedPopup?.SelectedStatPage != null);
        }

        public ICommand Command { get; }
    }
}
