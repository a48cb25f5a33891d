using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// View model of a cell showing a badge.
    /// </summary>
    public class BadgeCellContentViewModel : ViewModelBase<BadgeCellContent>, IMultiEntityContainer<Badge>, IHasEditExecute
    {
        private Badge badge;

        public BadgeCellContentViewModel(BadgeCellContent model, bool setModel, object parent) : base(model, setModel, parent)
        {
        }

        public string Name => badge?.Name;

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

        /// <summary>
        /// The cell keeps a copy of its badge: the saved one, as the badge editor last left it.
        /// </summary>
        public override BadgeCellContent GetModel(BadgeCellContent model)
        {
            model.Badge = EntityId.GetEntity<Badge>() ?? badge;
            return model;
        }

        public void EditExecute()
        {
            new MultiEntityCellContentHelper<Badge>().EditExecute(EntityId);
        }
    }
}
