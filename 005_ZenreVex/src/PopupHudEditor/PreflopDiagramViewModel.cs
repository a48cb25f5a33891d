using Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// View model of a preflop diagram: its filter and its size.
    /// </summary>
    public class PreflopDiagramViewModel : ViewModelBase<PreflopDiagramOptions>
    {
        private readonly UndoRedoManager undoRedoManager;
        private int filterId;
        private int sizeId;

        public PreflopDiagramViewModel(PreflopDiagramOptions model, UndoRedoManager undoRedoManager, object parent) : base(model, false, parent)
        {
            this.undoRedoManager = undoRedoManager;
            SetModel(model);
        }

        public int FilterId
        {
            get => filterId;
            set { filterId = value; RaisePropertyChanged(nameof(FilterId)); }
        }

        public int SizeId
        {
            get => sizeId;
            set { sizeId = value; RaisePropertyChanged(nameof(SizeId)); }
        }

        public override void SetModel(PreflopDiagramOptions model)
        {
            Model = model;
            FilterId = model.FilterId;
            SizeId = model.SizeId;
        }

        public override PreflopDiagramOptions GetModel(PreflopDiagramOptions model)
        {
            model.FilterId = FilterId;
            model.SizeId = SizeId;
            return model;
        }
    }
}
