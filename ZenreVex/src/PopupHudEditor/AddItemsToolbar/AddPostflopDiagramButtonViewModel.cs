using System.Linq;
using System.Windows.Input;
using Common;

namespace ZenreVex.PopupHudEditor.AddItemsToolbar
{
    /// <summary>
    /// Toolbar button that adds a postflop diagram, in the focused cell of a stats table, to the editor's selected stat page.
    /// </summary>
    public class AddPostflopDiagramButtonViewModel : ObservableObject
    {
        public AddPostflopDiagramButtonViewModel(EditorViewModel editor)
        {
            Command = new RelayCommand(() => GetTable(editor).AddPostflopDiagramCommand.Execute(null), () => GetTable(editor) != null);
        }

        public ICommand Command { get; }

        private static StatsTableViewModel GetTable(EditorViewModel editor)
        {
            return editor.SelectedPopup?.SelectedStatPage?.GetStatsTables().FirstOrDefault(x => x.AddPostflopDiagramCommand.CanExecute(null));
        }
    }
}
