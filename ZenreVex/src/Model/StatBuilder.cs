using System.Linq;
using ZenreVex.Poker;

namespace ZenreVex.Model
{
    /// <summary>
    /// Builds a preflop filter in a chain: each Villain/Player verb adds an action row, and the
    /// words after it narrow that row's action.
    /// </summary>
    public class StatBuilder
    {
        public readonly Filter Filter;
        private ActionInFilter _current;

        private StatBuilder(Filter filter)
        {
            // A null filter starts a new one.
            Filter = filter ?? new Filter();
        }

        public static StatBuilder Create(Filter filter)
        {
            return new StatBuilder(filter);
        }

        public StatBuilder VillainRaises => Add(ActionTypes.Raise, false);
        public StatBuilder PlayerFolds => Add(ActionTypes.Fold, true);
        public StatBuilder PlayerCalls => Add(ActionTypes.Call, true);
        public StatBuilder PlayerRaises => Add(ActionTypes.Raise, true);

        public StatBuilder FirstNonFoldAction
        {
            get
            {
                // Modifiers act on the row added by the last verb. Used before any verb, _current
                // is null and this throws.
                _current.SetPar(ActionParameters.IsFirstNonFoldActionOnStreet);
                return this;
            }
        }

        public StatBuilder FromBTN => From(Positions.BTN);
        public StatBuilder FromSB => From(Positions.SB);
        public StatBuilder FromBB => From(Positions.BB);

        private StatBuilder From(Positions position)
        {
            _current.Positions = position;
            return this;
        }

        private StatBuilder Add(ActionTypes type, bool isPlayersAction)
        {
            // The preflop street options are created once and then reused by every later verb.
            var street = Filter.GetStreetOptions(Streets.Preflop);
            if (street == null)
                Filter.Streets.Add(street = new StreetFilterOptions { Street = Streets.Preflop });
            _current = new ActionInFilter(type, isPlayersAction);
            street.ActionRows.Add(new ActionRow { Actions = { _current } });
            return this;
        }
    }
}
