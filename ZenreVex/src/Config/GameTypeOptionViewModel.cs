using Common;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Config
{
    /// <summary>
    /// Edits one tracked game type: its id and its game type filter.
    /// </summary>
    public class GameTypeOptionViewModel : ViewModelBase<GameTypeOption>
    {
        /// <summary>
        /// Holds an id and a game type filter; GetModel writes both back into the model it is
        /// given.
        /// </summary>
        private int id;
        private GameTypeViewModel gameType;

        public GameTypeOptionViewModel(GameTypeOption model, bool setModel = true, object parent = null) : base(model, setModel, parent)
        {
        }

        public override void SetModel(GameTypeOption model)
        {
            Id = model.Id;
            // A model without a game type gets a new default one, so GameType is never null and
            // GetModel can always read it.
            GameType = new GameTypeViewModel(model.GameType ?? new GameType(), true, this);
        }

        public override GameTypeOption GetModel(GameTypeOption model)
        {
            model.Id = Id;
            model.GameType = GameType.GetModel();
            return model;
        }

        public int Id
        {
            get { return id; }
            // Raises the change notice on every set, even when the value is the same.
            set { id = value; RaisePropertyChanged("Id"); }
        }

        public GameTypeViewModel GameType
        {
            get { return gameType; }
            set { gameType = value; RaisePropertyChanged("GameType"); }
        }
    }
}
