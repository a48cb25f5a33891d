using Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// View model of a cell showing a badge.
    /// </summary>
    public class BadgeCellContentViewModel : ViewModelBase<BadgeCellContent>, IMultiEntityContainer<Badge>
    {
        private Badge badge;

        public BadgeCellContentViewModel(BadgeCellContent model, bool setModel, object parent) : base(model, setModel, parent)
        {
        }

        public int EntityId
        {
            get => badge?.Id ?? 0;
            set { badge = value.GetEntity<Badge>(); RaisePropertyChanged(nameof(EntityId)); }
        }

        public override void SetModel(BadgeCellContent model)
        {
            Model = model;
            badge = model.Badge;
        }

        public override BadgeCellContent GetModel(BadgeCellContent model)
        {
            model.Badge = badge;
            return model;
        }
    }
}
