using System.Windows.Input;
using Common;

namespace ZenreVex.PopupHudEditor.AddItemsToolbar
{
    /// <summary>
    /// Toolbar button that adds a notes container to the editor's selected stat page.
    /// </summary>
    public class AddNotesContainerButtonViewModel : ObservableObject
    {
        public AddNotesContainerButtonViewModel(EditorViewModel editor)
        {
            Command = new RelayCommand(() => editor.SelectedPopup.SelectedStatPage.AddNotesContainerInCenterCommand.Execute(null), () => editor.SelectedPopup?.SelectedStatPage != null);
        }

        public ICommand Command { get; }
    }
}
