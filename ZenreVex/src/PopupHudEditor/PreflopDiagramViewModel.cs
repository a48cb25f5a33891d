using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// View model of a preflop diagram: its filter and its size, whose changes are undoable.
    /// </summary>
    public class PreflopDiagramViewModel : ViewModelBase<PreflopDiagramOptions>
    {
        private readonly UndoRedoManager undoRedoManager;
        private int filterId;
        private int sizeId;

        public PreflopDiagramViewModel(PreflopDiagramOptions model, UndoRedoManager undoRedoManager, object parent) : base(model, false, parent)
        {
            // Called while undoRedoManager is still null, so loading the model's filter and size
            // pushes no undo steps.
            SetModel(model);
            this.undoRedoManager = undoRedoManager;
            // A null search result from a cancelled dialog keeps the current filter id.
            SelectFilterCommand = new RelayCommand(() => FilterId = SearchMultiEntityDialogService.ShowFilterSearchDialog()?.Id ?? FilterId);
        }

        public int FilterId
        {
            get => filterId;
            set
            {
                var old = filterId;
                // Captures the previous id before assignment so undo returns to it; with no
                // manager the change is not undoable.
                undoRedoManager?.Push(x => x.FilterId = old, this);
                filterId = value;
                RaisePropertyChanged(nameof(FilterId));
            }
        }

        public int SizeId
        {
            get => sizeId;
            set
            {
                var old = sizeId;
                // Same undo rule as FilterId, applied to the size.
                undoRedoManager?.Push(x => x.SizeId = old, this);
                sizeId = value;
                RaisePropertyChanged(nameof(SizeId));
            }
        }

        public ICommand SelectFilterCommand { get; }

        public override void SetModel(PreflopDiagramOptions model)
        {
            Model = model;
            FilterId = model.FilterId;
            SizeId = model.SizeId;
        }

        /// <summary>
        /// Writes both ids into the given model and returns that same instance.
        /// </summary>
        public override PreflopDiagramOptions GetModel(PreflopDiagramOptions model)
        {
            model.FilterId = FilterId;
            model.SizeId = SizeId;
            return model;
        }
    }
}
