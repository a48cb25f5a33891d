/*
 * Matches a player's precomputed hand masks against a hand strength filter made of cells joined in
 * a boolean expression. Each cell is tested street by street. A non-zero filter mask on the flop,
 * turn or river must share a bit with the hand's mask, while a zero mask sets no limit, and
 * CompareBoard applies the same rule to the board masks. Each cell's result is written as True or
 * False over its key in the expression text, which HandStrengthExpressionHelper.Evaluate then
 * computes. Compare also yields an Opp result that is looser than the plain Case result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex
{
    public class HandStrengthAnalyzer
    {
        /// <summary>
        /// Masks per player, keyed by nickname; both lookups below use this key.
        /// </summary>
        private readonly Dictionary<string, HandHsMask> _calculatedHands;

        public CaseOpp CheckHandForFilter(HandStrengthProxy hsProxy, string nickname)
        {
            // The indexer throws KeyNotFoundException for an unknown nickname; HitsCase checks for
            // the key first instead.
            HandHsMask handsHs = _calculatedHands[nickname];
            return Compare(hsProxy, handsHs);
        }

        public bool HitsCase(HandStrengthProxy hsProxy, string nickname)
        {
            HandHsMask handsHs = null;

            if (!_calculatedHands.TryGetValue(nickname, out handsHs))
            {
                // With no calculated mask the player hits only an empty expression, which matches
                // every hand.
                return string.IsNullOrEmpty(hsProxy.Exression);
            }

            return HitCase(hsProxy, _calculatedHands[nickname]);
        }

        private HandValues Caclulate(Streets street, PlayerInHand player, Board board)
        {
            if (!player.IsCardsKnown)
            {
                // Unknown hole cards give the zero value, with no hand bits set.
                return 0;
            }

            return HandValueEvaluator.GetHandValueMask(player.PocketCards.ListCards, board, street);
        }

        public static CaseOpp Compare(HandStrengthProxy hsProxy, HandHsMask handMask)
        {
            string @case = hsProxy.Exression;
            string opp = hsProxy.Exression;

            foreach (KeyValuePair<string, HandStrengthCardCell> cellMask in hsProxy.Cells)
            {
                // Each cell key in the expression text is replaced by that cell's Case as True or
                // False, e.g. "A && !B" becomes "True && !False".
                @case = @case.Replace(cellMask.Key, Compare(cellMask.Value, handMask).Case.ToString());

                // For a cell that needs a board hit, a negated reference whose Opp is true becomes
                // False, so the opponent text excludes it.
                if (cellMask.Value.RequiresBoardHit && opp.Contains("!" + cellMask.Key) &&
                    Compare(cellMask.Value, handMask).Opp)
                {
                    opp = opp.Replace("!" + cellMask.Key, false.ToString());
                }
                else
                {
                    opp = opp.Replace(cellMask.Key, Compare(cellMask.Value, handMask).Opp.ToString());
                }
            }

            // Any other negation of a true cell is turned into True, so in the opp text a negation
            // excludes only through the board-hit branch above.
            opp = opp.Replace("!True", "True");

            bool caseResult = HandStrengthExpressionHelper.Evaluate(@case);
            // Opp is never weaker than Case: a true Case makes Opp true without evaluating the opp
            // text.
            bool opponentResult = caseResult || HandStrengthExpressionHelper.Evaluate(opp);

            return new CaseOpp
                   {
                       Case = caseResult,
                       Opp = opponentResult
                   };
        }

        public static bool HitCase(HandStrengthProxy hsProxy, HandHsMask handMask)
        {
            string resultMask = hsProxy.Exression;
            if (string.IsNullOrEmpty(resultMask))
            {
                return true;
            }

            // A single cell needs no expression parsing, so its result is returned directly.
            if (hsProxy.IsSingleCellExpression)
            {
                KeyValuePair<string, HandStrengthCardCell> cell = hsProxy.Cells.First();
                return HitCase(cell.Value, handMask);
            }

            foreach (KeyValuePair<string, HandStrengthCardCell> cellMask in hsProxy.Cells)
            {
                bool caseOrOpp = HitCase(cellMask.Value, handMask);
                resultMask = resultMask.Replace(cellMask.Key, caseOrOpp.ToString());
            }
            return HandStrengthExpressionHelper.Evaluate(resultMask);
        }

        public static bool HitCase(HandStrengthCardCell filterCellMask, HandHsMask handMask)
        {
            // Example: a filter flop mask of 0b0110 and a hand mask of 0b0100 share a bit and
            // pass, while a hand mask of 0b1000 fails.
            if (filterCellMask.FlopHandValueMask != 0)
            {
                if ((handMask.FlopHandValueMask & filterCellMask.FlopHandValueMask) <= 0)
                {
                    return false;
                }
            }

            if (filterCellMask.TurnHandValueMask != 0)
            {
                if ((handMask.TurnHandValueMask & filterCellMask.TurnHandValueMask) <= 0)
                {
                    return false;
                }
            }

            if (filterCellMask.RiverHandValueMask != 0)
            {
                if ((handMask.RiverHandValueMask & filterCellMask.RiverHandValueMask) <= 0)
                {
                    return false;
                }
            }
            return CompareBoard(filterCellMask, handMask);
        }

        public static CaseOpp Compare(HandStrengthCardCell filterCellMask, HandHsMask handMask)
        {
            bool result;
            // Runs the same street checks as HitCase for a single cell, in the same order; Case is
            // false on the first street whose filter mask shares no bit with the hand's mask.
            if (filterCellMask.FlopHandValueMask != 0 &&
                (handMask.FlopHandValueMask & filterCellMask.FlopHandValueMask) <= 0)
            {
                result = false;
            }
            else if (filterCellMask.TurnHandValueMask != 0 &&
                     (handMask.TurnHandValueMask & filterCellMask.TurnHandValueMask) <= 0)
            {
                result = false;
            }
            else if (filterCellMask.RiverHandValueMask != 0 &&
                     (handMask.RiverHandValueMask & filterCellMask.RiverHandValueMask) <= 0)
            {
                result = false;
            }
            else
            {
                result = CompareBoard(filterCellMask, handMask);
            }

            // Opp skips the hand value masks when the filter sets none or the hand has any flop
            // value bit, and then needs only the board masks to match.
            return new CaseOpp
                   {
                       Case = result,
                       Opp = result || 
                             (((filterCellMask.FlopHandValueMask == 0 && filterCellMask.TurnHandValueMask == 0 && filterCellMask.RiverHandValueMask == 0) || handMask.FlopHandValueMask > 0) 
                              && CompareBoard(filterCellMask, handMask))
                   };
        }

        public static bool CompareBoard(HandStrengthCardCell filterCellMask, HandHsMask handMask)
        {
            if (filterCellMask.FlopBoardMask != 0 && (handMask.FlopBoardMask & filterCellMask.FlopBoardMask) <= 0)
            {
                return false;
            }

            if (filterCellMask.TurnBoardMask != 0 && (handMask.TurnBoardMask & filterCellMask.TurnBoardMask) <= 0)
            {
                return false;
            }

            // Unlike flop and turn, the river rule is written as a hit test first; a zero filter
            // river mask still passes through the final return.
            if ((handMask.RiverBoardMask & filterCellMask.RiverBoardMask) > 0)
            {
                return true;
            }

            return filterCellMask.RiverBoardMask == 0;
        }
    }
}
