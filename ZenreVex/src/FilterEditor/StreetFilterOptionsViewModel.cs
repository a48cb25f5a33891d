using System.Collections.ObjectModel;
using System.Linq;
using Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// View model for the options of one street of a filter: its action rows and street details.
    /// </summary>
    public class StreetFilterOptionsViewModel : ViewModelBase<StreetFilterOptions>
    {
        public StreetFilterOptionsViewModel(StreetFilterOptions model, Streets street, UndoRedoManager undoRedoManager) : base(model, false)
        {
            Street = street;
            UndoRedoManager = undoRedoManager;
            SetModel(model);
            // New rows go at the end and start empty. GetModel leaves out a row until it holds an
            // action.
            AddActionRowCommand = new RelayCommand(() => InsertActionRow(ActionRows.Count, new ActionRowViewModel(new ActionRow(), this)));
            RemoveActionRowCommand = new RelayCommand<ActionRowViewModel>(RemoveActionRow, x => x != null);
        }

        public RelayCommand AddActionRowCommand { get; }

        public RelayCommand<ActionRowViewModel> RemoveActionRowCommand { get; }

        public Streets Street { get; }

        public UndoRedoManager UndoRedoManager { get; }

        public StreetDetailsViewModel StreetDetails { get; private set; }

        public ObservableCollection<ActionRowViewModel> ActionRows { get; private set; }

        public override void SetModel(StreetFilterOptions model)
        {
            // A missing details object loads as a fresh StreetDetails. GetModel writes it back as
            // null while it stays default.
            StreetDetails = new StreetDetailsViewModel(model.StreetDetails ?? new StreetDetails(), this);
            ActionRows = new ObservableCollection<ActionRowViewModel>(model.ActionRows.Select(x => new ActionRowViewModel(x, this)));
        }

        /// <summary>
        /// The undo steps mirror each other as in ActionRowViewModel. ActionRowsChanged fires on
        /// both insert and removal.
        /// </summary>
        private void InsertActionRow(int index, ActionRowViewModel row)
        {
            ActionRows.Insert(index, row);
            UndoRedoManager?.Push(x => x.RemoveActionRow(row), this);
            Workflow.EventAggregator.GetEvent<ActionRowsChanged>().Publish(row);
        }

        private void RemoveActionRow(ActionRowViewModel row)
        {
            var index = ActionRows.IndexOf(row);
            if (index < 0)
                return;
            // Deselecting first publishes ActionRowUnselected for a selected row before it leaves
            // the list.
            row.IsSelected = false;
            ActionRows.RemoveAt(index);
            UndoRedoManager?.Push(x => x.InsertActionRow(index, row), this);
            Workflow.EventAggregator.GetEvent<ActionRowsChanged>().Publish(row);
        }

        /// <summary>
        /// Writes the street, its rows that hold an action and its details (null when default) into
        /// the model.
        /// </summary>
        public override StreetFilterOptions GetModel(StreetFilterOptions model)
        {
            model.Street = Street;
            // Rows with no actions are left out of the saved model.
            model.ActionRows = ActionRows.Where(x => x.Actions.Count > 0).Select(x => x.GetModel()).ToList();
            var details = StreetDetails.GetModel();
            // Default details are saved as null.
            model.StreetDetails = details.IsDefault() ? null : details;
            return model;
        }
    }
}
