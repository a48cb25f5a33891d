using System.Collections.Generic;

namespace ZenreVex.Poker
{
    /// <summary>
    /// Player's action kinds; values fit in 3 bits.
    /// </summary>
    public enum ActionTypes
    {
        None,
        Fold,
        Check,
        Call,
        Bet,
        Raise
    }

    public static class ActionTypesExtensions
    {
        public static string ToLongAbbr(this ActionTypes type)
        {
            return type == ActionTypes.None ? null : type.ToString();
        }

        /// <summary>
        /// Third-person verb: Raise gives "Raises".
        /// </summary>
        public static string ToLongAbbrWithS(this ActionTypes type)
        {
            return type == ActionTypes.None ? null : type + "s";
        }

        /// <summary>
        /// The other actions open to the player in the same spot: facing a bet, fold, call and
        /// raise; with nothing to call, check and bet.
        /// </summary>
        public static IEnumerable<ActionTypes> GetAnalogActionTypes(this ActionTypes type)
        {
            switch (type)
            {
                case ActionTypes.Fold:
                    return new[] { ActionTypes.Call, ActionTypes.Raise };
                case ActionTypes.Call:
                    return new[] { ActionTypes.Fold, ActionTypes.Raise };
                case ActionTypes.Raise:
                    return new[] { ActionTypes.Fold, ActionTypes.Call };
                case ActionTypes.Check:
                    return new[] { ActionTypes.Bet };
                case ActionTypes.Bet:
                    return new[] { ActionTypes.Check };
            }
            return new ActionTypes[0];
        }

        /// <summary>
        /// True when both actions are choices of the same spot (or the same action).
        /// </summary>
        public static bool IsAnalogueTo(this ActionTypes type, ActionTypes other)
        {
            if (type == other)
                return true;
            foreach (var t in type.GetAnalogActionTypes())
                if (t == other)
                    return true;
            return false;
        }

        public static ActionTypes ToActionTypes(this JalriVo.ActionType type)
        {
            switch (type)
            {
                case JalriVo.ActionType.Fold:
                    return ActionTypes.Fold;
                case JalriVo.ActionType.Check:
                    return ActionTypes.Check;
                case JalriVo.ActionType.Call:
                    return ActionTypes.Call;
                case JalriVo.ActionType.Bet:
                    return ActionTypes.Bet;
                default:
                    return ActionTypes.Raise;
            }
        }
    }
}
