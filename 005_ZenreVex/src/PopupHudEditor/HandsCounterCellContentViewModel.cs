using Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// View model of a cell counting the hands of a filter.
    /// </summary>
    public class HandsCounterCellContentViewModel : ViewModelBase<HandsCounterCellContent>
    {
        private readonly UndoRedoManager undoRedoManager;
        private int filterId;

        public HandsCounterCellContentViewModel(HandsCounterCellContent model, UndoRedoManager undoRedoManager, object parent) : base(model, false, parent)
        {
            this.undoRedoManager = undoRedoManager;
            SetModel(model);
        }

        public int FilterId
        {
            get => filterId;
            set { filterId = value; RaisePropertyChanged(nameof(FilterId)); }
        }

        public override void SetModel(HandsCounterCellContent model)
        {
            Model = model;
            FilterId = model.FilterId;
        }

        public override HandsCounterCellContent GetModel(HandsCounterCellContent model)
        {
            model.FilterId = FilterId;
            return model;
        }
    }
}
