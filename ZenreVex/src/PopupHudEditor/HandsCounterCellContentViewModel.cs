using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// View model of a cell counting the hands of a filter; a change of the filter is undoable.
    /// </summary>
    public class HandsCounterCellContentViewModel : ViewModelBase<HandsCounterCellContent>
    {
        private readonly UndoRedoManager undoRedoManager;
        private int filterId;

        public HandsCounterCellContentViewModel(HandsCounterCellContent model, UndoRedoManager undoRedoManager, object parent) : base(model, false, parent)
        {
            // SetModel runs before undoRedoManager is assigned, so setting FilterId during
            // construction pushes no undo step.
            SetModel(model);
            this.undoRedoManager = undoRedoManager;
            // A cancelled search (null result) keeps the current filter id.
            SelectFilterCommand = new RelayCommand(() => FilterId = SearchMultiEntityDialogService.ShowFilterSearchDialog()?.Id ?? FilterId);
        }

        public int FilterId
        {
            get => filterId;
            set
            {
                var old = filterId;
                // The old value is captured before it is overwritten, so the undo step restores
                // it.
                undoRedoManager?.Push(x => x.FilterId = old, this);
                filterId = value;
                RaisePropertyChanged(nameof(FilterId));
            }
        }

        public ICommand SelectFilterCommand { get; }

        public override void SetModel(HandsCounterCellContent model)
        {
            Model = model;
            FilterId = model.FilterId;
        }

        /// <summary>
        /// Writes into the given model and returns that same instance.
        /// </summary>
        public override HandsCounterCellContent GetModel(HandsCounterCellContent model)
        {
            model.FilterId = FilterId;
            return model;
        }
    }
}
