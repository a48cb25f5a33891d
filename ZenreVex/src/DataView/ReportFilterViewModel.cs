using Common;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The report filter editor: the filter being edited, with its action conditions in their own
    /// view model.
    /// </summary>
    public class ReportFilterViewModel : ViewModelBase<ReportFilter>
    {
        private ReportHandDataFilterViewModel reportHandDataFilter;

        public ReportFilterViewModel(ReportFilter model, bool setModel = true, object parent = null) : base(model, setModel, parent)
        {
        }

        public ReportHandDataFilterViewModel ReportHandDataFilter
        {
            get => reportHandDataFilter;
            set
            {
                reportHandDataFilter = value;
                RaisePropertyChanged(nameof(ReportHandDataFilter));
            }
        }

        /// <summary>
        /// Builds a new view model for the hand conditions on every call, so the notification from
        /// the setter is what tells bindings that the model changed.
        /// </summary>
        public override void SetModel(ReportFilter model)
        {
            ReportHandDataFilter = new ReportHandDataFilterViewModel(model.ReportHandDataFilter, true, this);
        }

        public override ReportFilter GetModel(ReportFilter model)
        {
            // The edits are written into the object that model.ReportHandDataFilter already holds,
            // and model itself is returned.
            ReportHandDataFilter.GetModel(model.ReportHandDataFilter);
            return model;
        }
    }

    /// <summary>
    /// The hand conditions of the report filter editor; the action conditions have their own view
    /// model.
    /// </summary>
    public class ReportHandDataFilterViewModel : ViewModelBase<ReportHandDataFilter>
    {
        public ReportHandDataFilterViewModel(ReportHandDataFilter model, bool setModel = true, object parent = null) : base(model, setModel, parent)
        {
        }

        public ReportHandDataActionFilterViewModel ActionFilter { get; private set; }

        public override void SetModel(ReportHandDataFilter model)
        {
            // ActionFilter has a private setter with no notification, so the change is announced
            // by hand.
            ActionFilter = new ReportHandDataActionFilterViewModel(model.ActionFilter, this);
            RaisePropertyChanged(nameof(ActionFilter));
        }

        public override ReportHandDataFilter GetModel(ReportHandDataFilter model)
        {
            // The action view model's result is assigned back, so it may hand back a different
            // object from the one passed in.
            model.ActionFilter = ActionFilter.GetModel(model.ActionFilter);
            return model;
        }
    }
}
