using System.Collections.ObjectModel;
using System.Linq;
using Common;
using ZenreVex.Common;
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
        }

        public ObservableCollection<ActionInFilterViewModel> Actions { get; private set; }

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
                var change = _isSelected != value;
                _isSelected = value;
                RaisePropertyChanged("IsSelected");
                if (change && value) Workflow.EventAggregator.GetEvent<ActionRowSelected>().Publish(this);
                if (change && !value) Workflow.EventAggregator.GetEvent<ActionRowUnselected>().Publish(this);
            }
        }
    }
}
