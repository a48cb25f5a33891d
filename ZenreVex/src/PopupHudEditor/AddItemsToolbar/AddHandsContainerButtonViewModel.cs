using System.Windows.Input;
using Common;

namespace ZenreVex.PopupHudEditor.AddItemsToolbar
{
    /// <summary>
    /// Toolbar button that adds a hands container to the editor's selected stat page.
    /// </summary>
    public class AddHandsContainerButtonViewModel : ObservableObject
    {
        public AddHandsContainerButtonViewModel(EditorViewModel editor)
        {
            Command = new RelayCommand(() => editor.SelectedPopup.SelectedStatPage.AddHandsContainerInCenterCommand.Execute(null), () => editor.SelectedPopup?.SelectedStatPage != null);
        }

        public ICommand Command { get; }
    }
}
