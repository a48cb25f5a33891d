/*
 * Gives a fluent way to fill in one ActionInFilter. Each property getter or method writes one
 * field of that filter and returns the same builder, so calls can be chained, for example new
 * ActionInFilterBuilder().Villain.Raise.With(par, 2.5).Build(). The builder holds a single filter
 * instance from creation, so the order of calls only matters when two calls write the same field,
 * and then the last one wins.
 */
using Common;
using System;
using ZenreVex.Poker;

namespace ZenreVex.Model
{
    /// <summary>
    /// Класс-строитель, который необходим для краткой записи ActionInFilter класса
    /// </summary>
    public class ActionInFilterBuilder
    {
        /// <summary>
        /// Created once with the builder, and never replaced, so every chained call edits this same
        /// object.
        /// </summary>
        private ActionInFilter _toReturn = new ActionInFilter();

        /// <summary>
        /// Reading this property changes the filter, so even an unused read such as a bare
        /// b.Villain marks the action as not the player's.
        /// </summary>
        public ActionInFilterBuilder Villain
        {
            get
            {
                _toReturn.IsPlayersAction = false;
                return this;
            }
        }

        public ActionInFilterBuilder Player
        {
            get
            {
                _toReturn.IsPlayersAction = true;
                return this;
            }
        }

        public ActionInFilterBuilder With(ActionParameters par, double value)
        {
            _toReturn.Pars.AddOrSet(par, value);
            return this;
        }

        /// <summary>
        /// Raise, Call, Fold, Bet and Check all overwrite the same Type field, so in b.Raise.Call
        /// the filter ends up as Call.
        /// </summary>
        public ActionInFilterBuilder Raise
        {
            get
            {
                _toReturn.Type = ActionTypes.Raise;
                return this;
            }
        }

        public ActionInFilterBuilder Call
        {
            get
            {
                _toReturn.Type = ActionTypes.Call;
                return this;
            }
        }

        public ActionInFilterBuilder Fold
        {
            get
            {
                _toReturn.Type = ActionTypes.Fold;
                return this;
            }
        }

        public ActionInFilterBuilder Bet
        {
            get
            {
                _toReturn.Type = ActionTypes.Bet;
                return this;
            }
        }

        public ActionInFilterBuilder Check
        {
            get
            {
                _toReturn.Type = ActionTypes.Check;
                return this;
            }
        }

        public ActionInFilterBuilder PlayerId(int id)
        {
            _toReturn.PlayerId = id;
            return this;
        }

        /// <summary>
        /// Returns the held instance rather than a copy, so any builder call made after Build still
        /// changes the filter already handed out.
        /// </summary>
        public ActionInFilter Build()
        {
            return _toReturn;
        }

    }
}
