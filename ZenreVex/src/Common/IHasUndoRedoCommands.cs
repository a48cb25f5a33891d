using System.Windows.Input;

namespace ZenreVex.Common
{
    /// <summary>
    /// A view model with undo and redo commands.
    /// </summary>
    public interface IHasUndoRedoCommands
    {
        ICommand UndoCommand { get; }
        ICommand RedoCommand { get; }
    }
}
