/*
 * Wraps a filter's hand-strength card in a tree of HandStrengthCardViewModel objects that share
 * the panel's undo/redo manager, and rebuilds the model through that tree.
 */
using System.Linq;
using Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// View model for the panel editing a filter's hand-strength card; MaxCardsTreeLevel is the
    /// depth of its deepest nested card.
    /// </summary>
    public class HandStrengthExpressionPanelViewModel : ViewModelBase<HandStrengthCard>
    {
        private readonly UndoRedoManager _undoRedoManager;

        public HandStrengthExpressionPanelViewModel(HandStrengthCard model, UndoRedoManager undoRedoManager, object parent) : base(model, false, parent)
        {
            _undoRedoManager = undoRedoManager;
            // Runs after _undoRedoManager is assigned, because SetModel passes that field to the
            // new card view model.
            SetModel(model);
        }

        public HandStrengthCardViewModel Card { get; private set; }

        public int MaxCardsTreeLevel => Card.GetAllCards().Max(x => x.TreeLevel);

        public override void SetModel(HandStrengthCard model)
        {
            // Replaces Card with a new view model instead of updating the old one; the private
            // setter leaves this as the only place Card changes.
            Card = new HandStrengthCardViewModel(model, _undoRedoManager, this);
        }

        public override HandStrengthCard GetModel(HandStrengthCard model)
        {
            return Card.GetModel(model);
        }
    }
}
