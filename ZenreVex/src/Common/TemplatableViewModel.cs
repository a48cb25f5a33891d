using System;
using Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>
    /// View model of a Templatable: Value is the view model of the value shown; setting a custom
    /// value or a template is undoable.
    /// </summary>
    public class TemplatableViewModel<TModel, TViewModel> : ViewModelBase<Templatable<TModel>> where TViewModel : ViewModelBase<TModel>
    {
        private readonly Func<TModel, TViewModel> _createValue;
        private readonly UndoRedoManager _undoRedoManager;
        private TViewModel _value;
        private int _templateId;

        public event Action<TViewModel> ValueChanged;

        public TemplatableViewModel(Templatable<TModel> model, Func<TModel, TViewModel> createValue, UndoRedoManager undoRedoManager, object parent = null) : base(model, false, parent)
        {
            _createValue = createValue;
            _undoRedoManager = undoRedoManager;
            SetModel(model);
        }

        public TViewModel Value
        {
            get => _value;
            private set
            {
                _value = value;
                RaisePropertyChanged(nameof(Value));
                ValueChanged?.Invoke(value);
            }
        }

        public override void SetModel(Templatable<TModel> model)
        {
            Model = model;
            _templateId = model.TemplateId;
            Value = _createValue(model.Value);
        }

        public override Templatable<TModel> GetModel(Templatable<TModel> model)
        {
            return new Templatable<TModel>(Value.GetModel()) { TemplateId = _templateId };
        }

        /// <summary>
        /// Null when the value is a custom one left at its defaults.
        /// </summary>
        public Templatable<TModel> GetModelOrNull()
        {
            var model = GetModel();
            return _templateId == 0 && model.Value is IHasIsDefault d && d.IsDefault() ? null : model;
        }

        /// <summary>
        /// Shows the template when one is given, else the custom value.
        /// </summary>
        public void SetValuesUndoable(TModel customValue, Template<TModel> template)
        {
            SetModelUndoable(template != null ? new Templatable<TModel>(template) : new Templatable<TModel>(customValue));
        }

        private void SetModelUndoable(Templatable<TModel> model)
        {
            var old = GetModel();
            _undoRedoManager?.Push(x => x.SetModelUndoable(old), this);
            SetModel(model);
        }
    }
}
