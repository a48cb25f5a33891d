using System;
using global::Common;
using ZenreVex.Common.UndoRedo.Zenmenia;

namespace ZenreVex.Common
{
    /// <summary>
    /// View model of a settings file: Apply writes the edited state into the model, saves it and then
    /// calls the after-apply action.
    /// </summary>
    public class SingleFileObjectViewModel<T> : ViewModelBase<T> where T : SingleFileObject<T>
    {
        private readonly Action _afterApply;

        public SingleFileObjectViewModel(T model, Action afterApply = null, UndoRedoManager undoRedoManager = null) : base(model)
        {
            _afterApply = afterApply;
            UndoRedoManager = undoRedoManager;
        }

        public UndoRedoManager UndoRedoManager { get; }

        public void Apply()
        {
            GetModel().Save();
            _afterApply?.Invoke();
        }
    }
}
