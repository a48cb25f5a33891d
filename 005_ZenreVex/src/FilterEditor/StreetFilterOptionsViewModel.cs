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
        }

        public Streets Street { get; }

        public UndoRedoManager UndoRedoManager { get; }

        public StreetDetailsViewModel StreetDetails { get; private set; }

        public ObservableCollection<ActionRowViewModel> ActionRows { get; private set; }

        public override void SetModel(StreetFilterOptions model)
        {
            StreetDetails = new StreetDetailsViewModel(model.StreetDetails ?? new StreetDetails(), this);
            ActionRows = new ObservableCollection<ActionRowViewModel>(model.ActionRows.Select(x => new ActionRowViewModel(x, this)));
        }

        /// <summary>
        /// Writes the street, its rows and its details (null when default) into the model.
        /// </summary>
        public override StreetFilterOptions GetModel(StreetFilterOptions model)
        {
            model.Street = Street;
            model.ActionRows = ActionRows.Select(x => x.GetModel()).ToList();
            var details = StreetDetails.GetModel();
            model.StreetDetails = details.IsDefault() ? null : details;
            return model;
        }
    }
}
