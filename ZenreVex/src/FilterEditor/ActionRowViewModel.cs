using System.Collections.ObjectModel;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// View model for one row of a street in the filter editor: the alternative actions of one step.
    /// </summary>
    public class ActionRowViewModel : ViewModelBase<ActionRow>, ISelectable
    {
        public ActionRowViewModel(ActionRow model, object parent) : base(model, true, parent)
        {
            AddActionCommand = new RelayCommand<FilterActionTypes>(AddAction);
            // The remove command is disabled for a null parameter.
            RemoveActionCommand = new RelayCommand<ActionInFilterViewModel>(RemoveAction, x => x != null);
        }

        public ObservableCollection<ActionInFilterViewModel> Actions { get; private set; }

        public RelayCommand<FilterActionTypes> AddActionCommand { get; }

        public RelayCommand<ActionInFilterViewModel> RemoveActionCommand { get; }

        /// <summary>
        /// Undo steps are recorded only when the parent is a StreetFilterOptionsViewModel. Under
        /// any other parent, edits push nothing.
        /// </summary>
        private UndoRedoManager UndoRedoManager => (Parent as StreetFilterOptionsViewModel)?.UndoRedoManager;

        /// <summary>
        /// Adds an action of the type, made by the player or by a villain as the type says.
        /// </summary>
        public void AddAction(FilterActionTypes type)
        {
            var actionType = FilterActionTypesHelper.GetActionType(type);
            // The player's flag is true only when the type maps back to its player variant. For
            // example, VillainCalls gives Call, and GetType(Call, true) is PlayerCalls, so the
            // flag is false.
            InsertAction(Actions.Count, new ActionInFilterViewModel(new ActionInFilter(actionType, FilterActionTypesHelper.GetType(actionType, true) == type), true, this));
        }

        /// <summary>
        /// An insert pushes its own removal as the undo step, and a removal pushes the insert at
        /// its old index, so the two undo each other.
        /// </summary>
        private void InsertAction(int index, ActionInFilterViewModel action)
        {
            Actions.Insert(index, action);
            UndoRedoManager?.Push(x => x.RemoveAction(action), this);
            Workflow.EventAggregator.GetEvent<ActionInFilterAdded>().Publish(action);
        }

        private void RemoveAction(ActionInFilterViewModel action)
        {
            var index = Actions.IndexOf(action);
            // An action not in this row is ignored: nothing is pushed and no event is published.
            if (index < 0)
                return;
            // A removed action never stays selected.
            action.IsSelected = false;
            Actions.RemoveAt(index);
            UndoRedoManager?.Push(x => x.InsertAction(index, action), this);
            Workflow.EventAggregator.GetEvent<ActionInFilterRemoved>().Publish(action);
        }

        public override void SetModel(ActionRow model)
        {
            Actions = new ObservableCollection<ActionInFilterViewModel>(model.Actions.Select(x => new ActionInFilterViewModel(x, true, this)));
        }

        public override ActionRow GetModel(ActionRow model)
        {
            model.Actions = Actions.Select(x => x.GetModel()).ToList();
            return model;
        }

        private bool _isSelected;

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // The property notice is raised on every set. The selection events fire only on a
                // real change.
                var change = _isSelected != value;
                _isSelected = value;
                RaisePropertyChanged("IsSelected");
                if (change && value) Workflow.EventAggregator.GetEvent<ActionRowSelected>().Publish(this);
                if (change && !value) Workflow.EventAggregator.GetEvent<ActionRowUnselected>().Publish(this);
            }
        }
    }
}
