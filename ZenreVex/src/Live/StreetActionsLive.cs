/*
 * Holds one street's actions in live form and converts between that form and the parsed
 * StreetData, attaching the board cards the street reveals when converting back.
 */
using System.Linq;
using Common;
using ZenreVex.Live.Entities;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Live
{
    using System.Collections.Generic;

    public partial class StreetActionsLive
    {
        #region Fields

        public Streets Street;

        public List<ActionDataLive> Actions;

        #endregion

        #region Public properties

        /// <summary>
        /// Null when the street has no actions or only folds.
        /// </summary>
        public ActionTypes? LastNonFoldAction => Actions.LastOrDefault(x => x.ActionType != ActionTypes.Fold)
                                                        ?.ActionType;

        #endregion

        #region Public Methods and Operators

        public static StreetActionsLive FromStreetData(StreetData streetData, InitialHandStateLive initialHandState)
        {
            return new StreetActionsLive(streetData.Street)
            {
                Actions = streetData.Actions.ToList(x => ActionDataLive.FromActionInHand(x, initialHandState))
            };
        }

        public StreetData ToStreetData(string[] nicknames, Board board)
        {
            // Preflop carries no board cards. The single new board card is set only for streets
            // after the flop, which relies on the order of the Streets values.
            return new StreetData
            {
                Street = Street,
                Actions = Actions.ToList(x => x.ToActionInHand(nicknames, Street)),
                StreetBoardCards = Street != Streets.Preflop ? board.GetStreetCards(Street) : null,
                BoardStreetCard = Street > Streets.Flop ? board.GetBoardLastCard(Street) : null
            };
        }

        #endregion
    }
}
