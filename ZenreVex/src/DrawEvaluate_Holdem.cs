/*
 * Classifies the draws that the hero's hole cards have against a board of fewer than five cards,
 * and returns flush and straight flags in one DrawEvaluationResult. Evaluate settles flush draws
 * from suit counts first. It then looks for straight draws by passing four-rank sets to
 * GetDrawMaskEx: both hole ranks with every pair of board ranks, then each hole rank not on the
 * board with every three board ranks. GetDrawMaskEx scores each set through GetStraightOuts and
 * scores it again with aces counted as 1. Two gutshots that need different ranks are reported as a
 * straight draw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Poker;

namespace ZenreVex
{
    public class DrawEvaluate_Holdem : IDrawEvaluate
    {
        private List<Card> _heroCards;
        private List<Card> _boardCards;

        /// <summary>
        /// Both lists are kept by reference, not copied, so later changes to them show up in
        /// Evaluate.
        /// </summary>
        public DrawEvaluate_Holdem(List<Card>  heroCards, List<Card>  boardCards)
        {
            _heroCards = heroCards;
            _boardCards = boardCards;
        }

        public DrawEvaluationResult Evaluate()
        {
            DrawEvaluationResult hsResult = new DrawEvaluationResult();

            // A full board has no cards to come, so the fresh result is returned without any flag
            // set.
            if (_boardCards.Count >= 5)
            {
                return hsResult;
            }

            string boardSuits = _boardCards.GetSuitStr();
            string heroSuits = _heroCards.GetSuitStr();

            // With suited hole cards, two board cards of that suit make a flush draw and one makes
            // a backdoor draw; with offsuit cards, one of the two suits needs three board cards.
            if (_heroCards.IsSuit())
            {
                int suitCards = boardSuits.CountOf(heroSuits.First());

                if (suitCards == 2)
                {
                    hsResult.FlushDraw = true;
                }
                else if(suitCards == 1)
                {
                    hsResult.Backdoor = true;
                }

                // Set whenever the suited hand holds an ace, whatever the board's suit count.
                hsResult.AhighInFDro = _heroCards.SingleOrDefault(c => c.Rank == 14) != null;

            }
            else
            {
                foreach (char heroSuit in heroSuits)
                {
                    if (boardSuits.CountOf(heroSuit) == 3)
                    {
                        hsResult.FlushDraw = true;
                        // Only an ace of the suit with three board cards counts here, since the
                        // two hole cards have different suits.
                        hsResult.AhighInFDro = _heroCards.SingleOrDefault(c => c.Rank == 14 && c.Suit.ToAbbreviation().Equals(heroSuit.ToString())) != null;
                    }
                }
            }


            List<int> heroCardsValues = _heroCards.Select(card => card.Rank).ToList();
            List<int> boardCardsValues = _boardCards.Select(card => card.Rank).ToList();
            List<int>  intersection = boardCardsValues.Intersect(heroCardsValues).ToList();

            // Two hole ranks paired with the board, or a pocket pair matching one board rank, end
            // the evaluation with only the flush flags set.
            if (intersection.Count >= 2 || (intersection.Count == 1 && _heroCards.IsPair()))
            {
                return hsResult;
            }

            // Hole ranks that do not appear on the board; only these are tried in the one-card
            // straight draws below.
            List<int> enumerable = heroCardsValues.Where(card => !intersection.Contains(card)).ToList();
            if (intersection.Count == 0)
            {
                int outs = 0;
                // Each set here uses both hole cards plus two board ranks; with a pocket pair,
                // Union leaves three values, which GetStraightOuts rejects.
                foreach (List<int> combo in boardCardsValues.GetCombo(2))
                {
                    DrawEvaluationResult hsResultEx = GetDrawMaskEx(combo.Union(enumerable).ToList());

                    if (hsResultEx.StraightDraw)
                    {
                        hsResult.StraightDraw = true;
                        hsResult.Gutshot = false;
                        return hsResult;
                    }

                    if (hsResultEx.Gutshot)
                    {
                        // The first gutshot's out is remembered; a later gutshot that needs a
                        // different rank, e.g. 7 and then 10, gives two ways to fill and is
                        // reported as a straight draw.
                        if (outs == 0 || outs == hsResultEx.GutshotOut)
                        {
                            outs = hsResultEx.GutshotOut;
                        }
                        else
                        {
                            hsResult.StraightDraw = true;
                            return hsResult;
                        }
                    }
                }

                if (outs != 0)
                {
                    hsResult.Gutshot = true;
                }
            }

            // straightOut is shared across both hole ranks, so gutshots from different hole cards
            // with different outs also combine into a straight draw.
            int straightOut = 0;

            foreach (int c in enumerable)
            {
                foreach (List<int> combo in boardCardsValues.GetCombo(3))
                {
                    DrawEvaluationResult hsResultEx =  GetDrawMaskEx(combo.Union(new List<int> { c}).ToList());

                    // An open-ended find here does not end the loops, so later gutshots are still
                    // counted.
                    if (hsResultEx.StraightDraw)
                    {
                        hsResult.StraightDraw = true;
                        hsResult.Gutshot = false;
                    }

                    if (hsResultEx.Gutshot)
                    {
                        if (straightOut == 0 || straightOut == hsResultEx.GutshotOut)
                        {
                            straightOut = hsResultEx.GutshotOut;
                        }
                        else
                        {
                            hsResult.StraightDraw = true;
                            return hsResult;
                        }
                    }
                }
                if (straightOut != 0)
                {
                    hsResult.Gutshot = true;
                }
            }

            return hsResult;
        }

        /// <summary>
        /// Scores one set of ranks: a GetStraightOuts count of 2 means open-ended and 1 means a
        /// gutshot. If an ace is present, the set is scored again with the ace as 1 so that wheel
        /// draws are found, and an open-ended result there replaces all other flags.
        /// </summary>
        private DrawEvaluationResult GetDrawMaskEx(List<int> cards)
        {
            DrawEvaluationResult hs = new DrawEvaluationResult();

            int gutshotOut = 0;
            int count = GetStraightOuts(cards, out gutshotOut);

            if (count == 2)
            {
                hs.StraightDraw = true;
                hs.Gutshot = false;
            }

            if (count == 1)
            {
                hs.Gutshot = true;
                hs.GutshotOut = gutshotOut;
            }

            if (cards.Contains(14))
            {
                List<int> copyAces = cards.ToList();

                copyAces.RemoveAll(el => el == 14);
                copyAces.Add(1);

                DrawEvaluationResult hsTemp = GetDrawMaskEx(copyAces);
                if (hsTemp.StraightDraw)
                {
                    return new DrawEvaluationResult()
                           {
                               StraightDraw = true
                           };
                }

                if (hsTemp.Gutshot)
                {
                    hs.Gutshot = true;
                    hs.GutshotOut = gutshotOut;
                }
            }
            return hs;
        }

        /// <summary>
        /// Returns 2 for an open-ended draw, 1 for a gutshot and 0 otherwise, and puts the
        /// completing rank in gutShoutOut. Only exactly four distinct values are scored; any other
        /// size or a duplicate gives 0.
        /// </summary>
        public static int GetStraightOuts(List<int> values, out int gutShoutOut)
        {
            gutShoutOut = 0;

            if (!values.IsDistinct() || values.Count != 4)
            {
                return 0;
            }

            int min = 0;
            int max = 0;
            values.GetMinMax(ref min, ref max);

            // Four in a row, e.g. 6,7,8,9, is open at both ends unless the run reaches 14 or
            // starts at 1.
            if (values.IsInARowForDistinct())
            {
                if (max != 14 && min != 1)
                {
                    return 2; //Open
                }

                // Blocked at ace high or low, so the reported out is the one missing rank at the
                // open end.
                gutShoutOut = max == 14 ? min - 1 : max + 1;
                return 1; //Gutshowt
            }

            int count = 0;
            // Tries each missing rank from min-1 to max, bounded to 1..14, by adding it and
            // testing for five in a row. For 5,6,8,9 only 7 fits, so count is 1 and the out is 7.
            for (int i = min - 1; i <= max && i < 15 && i > 0; i++)
            {
                if (values.Contains(i))
                {
                    continue;
                }

                values.Add(i);

                if (values.IsInARowForDistinct())
                {
                    count++;
                    gutShoutOut = i;
                }

                // The trial rank was appended last, so removing the last item restores the
                // caller's list.
                values.RemoveAt(values.Count-1);
            }


            // When no out was found, the hand holds an ace and the lowest rank is 5 or less: if
            // all four values come from A,2,3,4,5, the ace plays low, e.g. A,2,3,5 needs the 4.
            if (count == 0 && max == 14 && min <= 5)
            {
                if (values.All(x => x == 14 || x == 2 || x == 3 || x == 4 || x == 5))
                {
                    gutShoutOut = new int[] {14, 2, 3, 4, 5}.FirstOrDefault(x => !values.Contains(x));
                    return 1;
                }

                return 0;
            }
            return count;
        }
    }
}
