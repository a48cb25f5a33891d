using Common;

namespace ZenreVex.Common.UndoRedo.Zenmenia
{
    public static class UndoRedoHelper
    {
        /// <summary>
        /// Shows model in the view model; undo shows a copy of the model it showed before.
        /// </summary>
        public static void SetModel<T>(ViewModelBase<T> viewModel, T model, UndoRedoManager undoRedoManager, ObjectCopierProto copier)
        {
            var old = copier.Clone(viewModel.GetModel());
            undoRedoManager?.Push(x => SetModel(x, old, undoRedoManager, copier), viewModel);
            viewModel.SetModel(model);
        }
    }
}
