/*
 * Edits the action part of a Filter by holding one street options view model for each of preflop,
 * flop, turn and river, and writes back only the streets that differ from default, plus the
 * streets OR flag. Aggregator events about action rows and actions drive one selected action, one
 * selected row and the street that owns that row. Selection handlers act only on items found in
 * this tab's own streets. IsDefault is recomputed when a street's details change or rows and
 * actions change, but not while SetModel is rebuilding the streets.
 */
using System;
using System.Linq;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.FilterEditor
{
    public class FilterActionTabViewModel : global::Common.ViewModelBase<Filter>, ISelectable, ISelectionScope, IUndoRedoScope
    {
        private UndoRedoManager _undoRedoManager;

        /// <summary>
        /// UndoRedoManager is assigned before SetModel because SetModel passes it into each new
        /// street view model.
        /// </summary>
        public FilterActionTabViewModel(Filter model, UndoRedoManager undoRedoManager) : base(model, false)
        {
            UndoRedoManager = undoRedoManager;
            SetModel(model);
            // These subscriptions receive events from every tab, so the selection handlers check
            // Contains before acting on an item.
            global::Common.Workflow.EventAggregator.GetEvent<ActionRowSelected>().Subscribe(OnActionRowSelected);
            global::Common.Workflow.EventAggregator.GetEvent<ActionRowUnselected>().Subscribe(OnActionRowUnselected);
            global::Common.Workflow.EventAggregator.GetEvent<ActionInFilterSelected>().Subscribe(OnActionSelected);
            global::Common.Workflow.EventAggregator.GetEvent<ActionInFilterUnselected>().Subscribe(OnActionUnselected);
            global::Common.Workflow.EventAggregator.GetEvent<ActionInFilterAdded>().Subscribe(OnActionAdded);
            global::Common.Workflow.EventAggregator.GetEvent<ActionInFilterRemoved>().Subscribe(OnActionRemoved);
            global::Common.Workflow.EventAggregator.GetEvent<ActionRowsChanged>().Subscribe(OnCollectionChanged);
        }

        public UndoRedoManager UndoRedoManager
        {
            get { return _undoRedoManager; }
            set { _undoRedoManager = value; }
        }

        /// <summary>
        /// Backing delegate for Selected, invoked by the IsSelected setter.
        /// </summary>
        private Action<FilterActionTabViewModel> _selected;

        public event Action<FilterActionTabViewModel> Selected
        {
            add { _selected += value; }
            remove { _selected -= value; }
        }

        /// <summary>
        /// True only inside SetModel, so CheckDefault ignores IsDefaultChanged notifications while
        /// the four streets are only partly rebuilt; SetModel calls CheckDefault once at its end
        /// instead.
        /// </summary>
        private bool _isModelSetting;

        public override void SetModel(Filter model)
        {
            _isModelSetting = true;
            // A street with no stored options gets a fresh StreetFilterOptions, so all four street
            // properties are non-null after SetModel.
            PreflopOptions = new StreetFilterOptionsViewModel(model.GetStreetOptions(Streets.Preflop) ?? new StreetFilterOptions(), Streets.Preflop, UndoRedoManager);
            FlopOptions = new StreetFilterOptionsViewModel(model.GetStreetOptions(Streets.Flop) ?? new StreetFilterOptions(), Streets.Flop, UndoRedoManager);
            TurnOptions = new StreetFilterOptionsViewModel(model.GetStreetOptions(Streets.Turn) ?? new StreetFilterOptions(), Streets.Turn, UndoRedoManager);
            RiverOptions = new StreetFilterOptionsViewModel(model.GetStreetOptions(Streets.River) ?? new StreetFilterOptions(), Streets.River, UndoRedoManager);
            // Handlers attach to the newly built StreetDetails, so any change to a street's
            // details recomputes IsDefault for the whole tab.
            PreflopOptions.StreetDetails.IsDefaultChanged += () => CheckDefault();
            FlopOptions.StreetDetails.IsDefaultChanged += () => CheckDefault();
            TurnOptions.StreetDetails.IsDefaultChanged += () => CheckDefault();
            RiverOptions.StreetDetails.IsDefaultChanged += () => CheckDefault();
            IsStreetsOr = model.IsStreetsOR;
            _isModelSetting = false;
            CheckDefault();
        }

        /// <summary>
        /// Clears model.Streets and re-adds only non-default streets in preflop, flop, turn, river
        /// order; for example, a filter edited only on the flop stores a single entry. An omitted
        /// street is rebuilt by SetModel's fallback if GetStreetOptions returns null for it.
        /// </summary>
        public override Filter GetModel(Filter model)
        {
            StreetFilterOptions turn;
            model.Streets.Clear();
            var preflop = PreflopOptions.GetModel();
            if(!preflop.IsDefault()) model.Streets.Add(preflop);
            var flop = FlopOptions.GetModel();
            if (!flop.IsDefault()) model.Streets.Add(flop);
            turn = TurnOptions.GetModel();
            if (!turn.IsDefault()) model.Streets.Add(turn);
            StreetFilterOptions river = RiverOptions.GetModel();
            if (!river.IsDefault()) model.Streets.Add(river);
            model.IsStreetsOR = IsStreetsOr;
            return model;
        }

        private bool _isSelected;

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // The change is captured before assignment so Selected fires only on a false to
                // true transition. Setting true again, or setting false, raises only the property
                // change.
                bool changed = _isSelected != value;
                _isSelected = value;
                if (changed && value) _selected(this);
                RaisePropertyChanged("IsSelected");
            }
        }

        private bool _isStreetsOR;

        public bool IsStreetsOr
        {
            get { return _isStreetsOR; }
            set
            {
                _isStreetsOR = value;
                RaisePropertyChanged("IsStreetsOr");
            }
        }

        private bool _isDefault;

        public bool IsDefault
        {
            get { return _isDefault; }
            set
            {
                _isDefault = value;
                RaisePropertyChanged();
            }
        }

        private StreetFilterOptionsViewModel _preflopOptions;

        public StreetFilterOptionsViewModel PreflopOptions
        {
            get { return _preflopOptions; }
            set
            {
                _preflopOptions = value; 
                RaisePropertyChanged();
            }
        }

        private StreetFilterOptionsViewModel _flopOptions;

        public StreetFilterOptionsViewModel FlopOptions
        {
            get { return _flopOptions; }
            set
            {
                _flopOptions = value; 
                RaisePropertyChanged();
            }
        }

        private StreetFilterOptionsViewModel _turnOptions;

        public StreetFilterOptionsViewModel TurnOptions
        {
            get { return _turnOptions; }
            set
            {
                _turnOptions = value; 
                RaisePropertyChanged();
            }
        }

        private StreetFilterOptionsViewModel _riverOptions;

        public StreetFilterOptionsViewModel RiverOptions
        {
            get { return _riverOptions; }
            set
            {
                _riverOptions = value;
                RaisePropertyChanged();
            }
        }

        private ActionInFilterViewModel _selectedAction;

        public ActionInFilterViewModel SelectedAction
        {
            get { return _selectedAction; }
            set
            {
                _selectedAction = value;
                RaisePropertyChanged("SelectedAction");
            }
        }

        private ActionRowViewModel _selectedActionRow;

        public ActionRowViewModel SelectedActionRow
        {
            get { return _selectedActionRow; }
            set
            {
                // Guard stops repeated assignments from raising the change again or recomputing
                // SelectedStreet.
                if (_selectedActionRow == value) return;
                _selectedActionRow = value;
                RaisePropertyChanged("SelectedActionRow");
                // Keeps SelectedStreet in step with the row; a null row clears the street.
                OnSelectedActionRow(value);
            }
        }

        private StreetFilterOptionsViewModel _selectedStreet;

        public StreetFilterOptionsViewModel SelectedStreet
        {
            get { return _selectedStreet; }
            set
            {
                _selectedStreet = value;
                RaisePropertyChanged("SelectedStreet");
            }
        }

        /// <summary>
        /// Selecting an action also selects the row that holds it. Selecting a row leaves
        /// SelectedAction as it is.
        /// </summary>
        public void OnSelectionInitiated(SelectionInitiatedArgs args)
        {
            if (args.Source is ActionInFilterViewModel)
            {
                SelectAction(args.Source as ActionInFilterViewModel);
                SelectActionRow(GetParentActionRow(args.Source as ActionInFilterViewModel));
            }
            else if (args.Source is ActionRowViewModel)
            {
                SelectActionRow(args.Source as ActionRowViewModel);
            }
        }

        public void SelectAction(ActionInFilterViewModel action)
        {
            // Re-selecting the current action does nothing. Passing null deselects the previous
            // action and clears the selection.
            if (action == SelectedAction) return;
            if (SelectedAction != null) SelectedAction.IsSelected = false;
            SelectedAction = action;
            // The action's IsSelected is set only if it is not already true, so a selection that
            // started from the action itself does not set it again.
            if (action == null || action.IsSelected) return;
            action.IsSelected = true;
        }

        public void SelectActionRow(ActionRowViewModel actionRow)
        {
            // Same order as SelectAction: deselect the old row first, then store the new one, then
            // mark it selected only if it is not already.
            if (actionRow == SelectedActionRow) return;
            if (SelectedActionRow != null) SelectedActionRow.IsSelected = false;
            SelectedActionRow = actionRow;
            if (actionRow == null || actionRow.IsSelected) return;
            actionRow.IsSelected = true;
        }

        /// <summary>
        /// Returns the action row in all streets containing given action
        /// </summary>
        /// <param name="action"></param>
        /// <returns></returns>
        public ActionRowViewModel GetParentActionRow(ActionInFilterViewModel action)
        {
            // Streets are searched from preflop to river, and the first row whose Actions contain
            // the action wins. The result is null if no street holds it.
            var actionRow = PreflopOptions.ActionRows.FirstOrDefault(x => x.Actions.Contains(action));
            if (actionRow != null) return actionRow;
            actionRow = FlopOptions.ActionRows.FirstOrDefault(x => x.Actions.Contains(action));
            if (actionRow != null) return actionRow;
            actionRow = TurnOptions.ActionRows.FirstOrDefault(x => x.Actions.Contains(action));
            if (actionRow != null) return actionRow;
            actionRow = RiverOptions.ActionRows.FirstOrDefault(x => x.Actions.Contains(action));
            return actionRow;
        }

        public bool Contains(ActionRowViewModel actionRow)
        {
            // Checks each street's row collection directly; the order of checks does not change
            // the result.
            if (FlopOptions.ActionRows.Contains(actionRow)) return true;
            if (PreflopOptions.ActionRows.Contains(actionRow)) return true;
            if (TurnOptions.ActionRows.Contains(actionRow)) return true;
            if (RiverOptions.ActionRows.Contains(actionRow)) return true;
            return false;
        }

        public bool Contains(ActionInFilterViewModel action)
        {
            // True if any row in any street lists the action.
            if (PreflopOptions.ActionRows.Any(x => x.Actions.Contains(action))) return true;
            if (FlopOptions.ActionRows.Any(x => x.Actions.Contains(action))) return true;
            if (TurnOptions.ActionRows.Any(x => x.Actions.Contains(action))) return true;
            return RiverOptions.ActionRows.Any(x => x.Actions.Contains(action));
        }

        /// <summary>
        /// If any of street's IsDefault set to false, IsDefault for the whole model will be false as well
        /// </summary>
        private void CheckDefault()
        {
            // IsDefault is true only when every row in every street has no actions and every
            // street's details are default. A street with no rows passes the All check. For
            // example, one action added on the turn makes the whole tab non-default.
            if(!_isModelSetting)
                IsDefault = PreflopOptions.ActionRows.All(x => x.Actions.Count == 0) && PreflopOptions.StreetDetails.IsDefault &&
                            FlopOptions.ActionRows.All(x => x.Actions.Count == 0) && FlopOptions.StreetDetails.IsDefault &&
                            TurnOptions.ActionRows.All(x => x.Actions.Count == 0) && TurnOptions.StreetDetails.IsDefault &&
                            RiverOptions.ActionRows.All(x => x.Actions.Count == 0) && RiverOptions.StreetDetails.IsDefault;
        }

        private void OnSelectedActionRow(ActionRowViewModel actionRow)
        {
            // The row's Parent is cast to the street view model. The null-conditional makes a null
            // row give a null SelectedStreet.
            SelectedStreet = (StreetFilterOptionsViewModel)(actionRow?.Parent);
        }

        private void OnActionRowSelected(ActionRowViewModel actionRow)
        {
            // Rows belonging to other tabs are ignored.
            if (Contains(actionRow)) SelectActionRow(actionRow);
        }

        private void OnActionSelected(ActionInFilterViewModel action)
        {
            if (Contains(action)) SelectAction(action);
        }

        private void OnActionUnselected(ActionInFilterViewModel action)
        {
            // Only clears the selection if the unselected action is the current one; unselecting
            // any other action changes nothing.
            if (SelectedAction == action) SelectAction(null);
        }

        private void OnActionRowUnselected(ActionRowViewModel actionRow)
        {
            // Same rule for rows: only the currently selected row clears SelectedActionRow.
            if (SelectedActionRow == actionRow) SelectActionRow(null);
        }

        /// <summary>
        /// Row collection changes and action additions or removals recompute IsDefault without a
        /// Contains check, so events from any tab trigger it.
        /// </summary>
        private void OnCollectionChanged(ActionRowViewModel result) => CheckDefault();
        private void OnActionAdded(ActionInFilterViewModel obj) => CheckDefault();
        private void OnActionRemoved(ActionInFilterViewModel obj) => CheckDefault();
    }
}
