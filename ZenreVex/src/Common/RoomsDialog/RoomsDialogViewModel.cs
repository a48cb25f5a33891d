using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Poker;

namespace ZenreVex.Common.RoomsDialog
{
    /// <summary>
    /// Checks the rooms a setting applies to; GetModel returns the checked rooms.
    /// </summary>
    public class RoomsDialogViewModel : ViewModelBase<List<Rooms>>
    {
        private List<Rooms> _initialRooms;

        public RoomsDialogViewModel(List<Rooms> model, bool setModel = true, object parent = null) : base(model, setModel, parent)
        {
        }

        public List<RoomItemViewModel> Items { get; private set; }

        /// <summary>
        /// Whether the checked rooms differ from those the dialog was opened with.
        /// </summary>
        public bool WasSelectionChanged => !_initialRooms.OrderBy(x => x).SequenceEqual(GetModel().OrderBy(x => x));

        public override void SetModel(List<Rooms> model)
        {
            Model = model;
            _initialRooms = model.ToList();
            Items = RoomsHelper.AllRooms.Select(x => new RoomItemViewModel(x, model.Contains(x))).ToList();
            RaisePropertyChanged(nameof(Items));
        }

        public override List<Rooms> GetModel(List<Rooms> model)
        {
            return Items.Where(x => x.IsChecked).Select(x => x.Room).ToList();
        }
    }

    /// <summary>
    /// A room in the rooms dialog and whether it is checked.
    /// </summary>
    public class RoomItemViewModel : ObservableObject
    {
        private bool _isChecked;

        public RoomItemViewModel(Rooms room, bool isChecked)
        {
            Room = room;
            _isChecked = isChecked;
        }

        public Rooms Room { get; }

        public bool IsChecked
        {
            get => _isChecked;
            set { _isChecked = value; RaisePropertyChanged(nameof(IsChecked)); }
        }
    }
}
