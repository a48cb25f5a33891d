using System.Collections.Generic;
using Common;
using ZenreVex.DataView;

namespace ZenreVex.Config
{
    /// <summary>
    /// The editable list of preflop hand groups.
    /// </summary>
    public class PreflopRangeGroupsListViewModel : ListViewModel<PreflopRangeGroup, PreflopRangeGroupViewModel>
    {
        public PreflopRangeGroupsListViewModel(List<PreflopRangeGroup> model) : base(model)
        {
        }
    }

    /// <summary>
    /// Edits the name of a preflop hand group; its hands are kept.
    /// </summary>
    public class PreflopRangeGroupViewModel : ViewModelBase<PreflopRangeGroup>
    {
        private string name;

        public PreflopRangeGroupViewModel(PreflopRangeGroup model, bool setModel = true, object parent = null) : base(model, setModel, parent)
        {
        }

        public override void SetModel(PreflopRangeGroup model)
        {
            Name = model.Name;
        }

        public override PreflopRangeGroup GetModel(PreflopRangeGroup model)
        {
            model.Name = Name;
            return model;
        }

        public string Name
        {
            get { return name; }
            set { name = value; RaisePropertyChanged("Name"); }
        }
    }
}
