using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// View model for a hand-strength card: its cells, operators and nested cards in order.
    /// TreeLevel counts the cards it is nested in.
    /// </summary>
    public class HandStrengthCardViewModel : ViewModelBase<HandStrengthCard>
    {
        private readonly UndoRedoManager _undoRedoManager;

        public HandStrengthCardViewModel(HandStrengthCard model, UndoRedoManager undoRedoManager, object parent) : base(model, false, parent)
        {
            _undoRedoManager = undoRedoManager;
            SetModel(model);
        }

        public ObservableCollection<ViewModelBase> Items { get; private set; }

        public HandStrengthCardViewModel ParentCard => Parent as HandStrengthCardViewModel;

        /// <summary>
        /// Walks up the parent chain on every read: a top card is 0, a card inside it is 1, and so
        /// on.
        /// </summary>
        public int TreeLevel => ParentCard == null ? 0 : ParentCard.TreeLevel + 1;

        public override void SetModel(HandStrengthCard model)
        {
            // Model items of a kind CreateItem doesn't handle are dropped, so GetModel writes back
            // only operators, cells and cards.
            Items = new ObservableCollection<ViewModelBase>(model.Items.Select(CreateItem).Where(x => x != null));
        }

        public override HandStrengthCard GetModel(HandStrengthCard model)
        {
            model.Items = Items.Select(GetItemModel).ToList();
            return model;
        }

        /// <summary>
        /// This card and every card nested in it, depth first.
        /// </summary>
        public IEnumerable<HandStrengthCardViewModel> GetAllCards()
        {
            // Recursive: this card comes first, then each nested card's subtree in item order.
            return new[] { this }.Concat(Items.OfType<HandStrengthCardViewModel>().SelectMany(x => x.GetAllCards()));
        }

        private ViewModelBase CreateItem(ProtoObject item)
        {
            if (item is HandStrengthCardOperator op) return new HandStrengthCardOperatorViewModel(op, _undoRedoManager, this);
            if (item is HandStrengthCardCell cell) return new HandStrengthCardCellViewModel(cell, this);
            // Nested cards share this card's undo manager and take this card as parent, which
            // gives their TreeLevel.
            if (item is HandStrengthCard card) return new HandStrengthCardViewModel(card, _undoRedoManager, this);
            return null;
        }

        private static ProtoObject GetItemModel(ViewModelBase item)
        {
            if (item is HandStrengthCardOperatorViewModel op) return op.GetModel();
            if (item is HandStrengthCardCellViewModel cell) return cell.GetModel();
            // Any item that is neither an operator nor a cell is cast to a card. Another kind of
            // item makes the cast throw.
            return ((HandStrengthCardViewModel)item).GetModel();
        }
    }
}
