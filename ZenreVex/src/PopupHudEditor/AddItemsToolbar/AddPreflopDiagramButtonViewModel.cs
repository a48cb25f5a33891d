using System.Windows.Input;
using Common;

namespace ZenreVex.PopupHudEditor.AddItemsToolbar
{
    /// <summary>
    /// Toolbar button that adds a preflop diagram to the editor's selected stat page.
    /// </summary>
    public class AddPreflopDiagramButtonViewModel : ObservableObject
    {
        public AddPreflopDiagramButtonViewModel(EditorViewModel editor)
        {
            Command = new RelayCommand(() => editor.SelectedPopup.SelectedStatPage.AddPreflopDiagramInCenterCommand.Execute(null), () => editor.SelectedPopup?.SelectedStatPage != null);
        }

        public ICommand Command { get; }
    }
}
