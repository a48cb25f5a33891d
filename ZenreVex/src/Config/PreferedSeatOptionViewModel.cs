using Common;

namespace ZenreVex.Config
{
    /// <summary>
    /// Edits the seat the hero prefers at tables of one size.
    /// </summary>
    public class PreferedSeatOptionViewModel : ViewModelBase<PreferedSeatOption>
    {
        /// <summary>
        /// Pairs a table size with the seat preferred at that size.
        /// </summary>
        private int tableSize;
        private int preferedSeat;

        public PreferedSeatOptionViewModel(PreferedSeatOption model, bool setModel = true, object parent = null) : base(model, setModel, parent)
        {
        }

        public override void SetModel(PreferedSeatOption model)
        {
            TableSize = model.TableSize;
            PreferedSeat = model.PreferedSeat;
        }

        /// <summary>
        /// Fills and returns the model passed in rather than making a new one, so callers keep
        /// their reference.
        /// </summary>
        public override PreferedSeatOption GetModel(PreferedSeatOption model)
        {
            model.TableSize = TableSize;
            model.PreferedSeat = PreferedSeat;
            return model;
        }

        public int TableSize
        {
            get { return tableSize; }
            set { tableSize = value; RaisePropertyChanged("TableSize"); }
        }

        public int PreferedSeat
        {
            get { return preferedSeat; }
            set { preferedSeat = value; RaisePropertyChanged("PreferedSeat"); }
        }
    }
}
