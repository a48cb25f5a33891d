/*
 * Holds one hand-strength operator choice for editing. SetModel copies the model's operator into
 * SelectedOperator, the UI picks a value from AvailableOperators, and GetModel writes it back onto
 * a given model. Each assignment to SelectedOperator first records the previous value with the
 * undo manager, then raises change notification.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
    public class HandStrengthCardOperatorViewModel : ViewModelBase<HandStrengthCardOperator>, ISelectable
    {
        private readonly UndoRedoManager _undoRedoManager;

        private HandStrengthOperators _selectedOperator;

        private List<HandStrengthOperators> _availableOperators;

        private bool _isSelected;

        public HandStrengthCardOperatorViewModel(HandStrengthCardOperator model, UndoRedoManager undoRedoManager, object parent) : base(model, true, parent)
        {
            _undoRedoManager = undoRedoManager;
            // Fills the choice list once, at construction, with the values of the
            // HandStrengthOperators enum.
            AvailableOperators = EnumHelper.GetValues<HandStrengthOperators>().ToList();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetModel(HandStrengthCardOperator model)
        {
            // Goes through the setter, so loading a model also pushes an undo entry when a manager
            // is present, and raises change notification.
            SelectedOperator = model.Operator;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override HandStrengthCardOperator GetModel(HandStrengthCardOperator model)
        {
            // Writes onto the caller's instance and returns that same object rather than a new
            // one.
            model.Operator = SelectedOperator;
            return model;
        }

        public HandStrengthOperators SelectedOperator
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _selectedOperator;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Captured before assignment so the undo lambda restores the prior value. With no
                // manager the push is skipped. The lambda assigns through this same setter, so
                // applying it records another entry. There is no equality check, so assigning the
                // current value still pushes and notifies.
                var old = _selectedOperator;
                _undoRedoManager?.Push(x => x.SelectedOperator = old, this);
                _selectedOperator = value;
                RaisePropertyChanged("SelectedOperator");
            }
        }

        public List<HandStrengthOperators> AvailableOperators
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _availableOperators;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _availableOperators = value;
                RaisePropertyChanged("AvailableOperators");
            }
        }

        public bool IsSelected
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _isSelected;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Selection state lives only in this view model, and GetModel does not copy it to
                // the model.
                _isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }
    }
}
