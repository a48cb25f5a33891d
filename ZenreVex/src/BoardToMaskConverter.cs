/*
 * Turns a Board into three flag-enum masks, one each for the flop, turn and river, describing how
 * high the cards run and how they pair, share suits and connect. Each static method reads only
 * members of the Board passed in and shares no state with the others, so they can be called alone
 * or in any order. Each method first checks whether its street is empty and returns the enum's
 * default value if so. Otherwise it sets a high-card bucket by plain assignment and then ORs every
 * further flag onto it, so that switch has to stay ahead of the rest.
 */
using System.Linq;
using Common;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex
{
    /// <summary>
    /// Holds no fields, and all three converters are static, so one Board can be converted for
    /// several streets independently.
    /// </summary>
    public class BoardToMaskConverter
    {
        /// <summary>
        /// Builds the flop mask from one high-card flag, optional second- and third-card flags, at
        /// most one pairing flag, exactly one suit flag and any number of connectivity flags.
        /// NoInlining keeps the JIT from inlining this method into its callers.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static FlopBoard GetFlopMask(Board board)
        {
            FlopBoard res;

            // An empty flop returns default(FlopBoard) before any card property is read, so the
            // zero value stands for a missing flop here.
            if (board.IsEmptyOnStreet(Streets.Flop))
            {
                return default(FlopBoard);
            }

            // Ranks 14 down to 8 each have their own flag, and any rank not listed, such as 7 or
            // 2, lands in HighCard72. This is the only plain assignment: it satisfies definite
            // assignment for res and clears all bits before the ORs below.
            switch (board.FlopHighCard.Rank)
                               {
                                   case 14:
                                       res = FlopBoard.HighCardA;
                                       break;
                                   case 13:
                                       res = FlopBoard.HighCardK;
                                       break;
                                   case 12:
                                       res = FlopBoard.HighCardQ;
                                       break;
                                   case 11:
                                       res = FlopBoard.HighCardJ;
                                       break;
                                   case 10:
                                       res = FlopBoard.HighCardT;
                                       break;
                                   case 9:
                                       res = FlopBoard.HighCard9;
                                       break;
                                   case 8:
                                       res = FlopBoard.HighCard8;
                                       break;
                                   default:
                                       res = FlopBoard.HighCard72;
                                       break;
                               }

                               // The second-card flag is skipped when the property is null,
                               // leaving the high-card bucket alone. Ranks 13 down to 8 get their
                               // own flag, and any other rank takes SecondCard72.
                               if (board.FlopSecondCard != null)
                               {
                                   switch (board.FlopSecondCard.Rank)
                                   {
                                       case 13:
                                           res |= FlopBoard.SecondCardK;
                                           break;
                                       case 12:
                                           res |= FlopBoard.SecondCardQ;
                                           break;
                                       case 11:
                                           res |= FlopBoard.SecondCardJ;
                                           break;
                                       case 10:
                                           res |= FlopBoard.SecondCardT;
                                           break;
                                       case 9:
                                           res |= FlopBoard.SecondCard9;
                                           break;
                                       case 8:
                                           res |= FlopBoard.SecondCard8;
                                           break;
                                       default:
                                           res |= FlopBoard.SecondCard72;
                                           break;
                                   }
                               }

                               // Null-guarded the same way. Third-card ranks 12 down to 8 get
                               // their own flags, and any other rank, such as 5, takes
                               // ThirdCard72.
                               if (board.FlopThirdCard != null)
                               {
                                   switch (board.FlopThirdCard.Rank)
                                   {
                                       case 12:
                                           res |= FlopBoard.ThirdCardQ;
                                           break;
                                       case 11:
                                           res |= FlopBoard.ThirdCardJ;
                                           break;
                                       case 10:
                                           res |= FlopBoard.ThirdCardT;
                                           break;
                                       case 9:
                                           res |= FlopBoard.ThirdCard9;
                                           break;
                                       case 8:
                                           res |= FlopBoard.ThirdCard8;
                                           break;
                                       default:
                                           res |= FlopBoard.ThirdCard72;
                                           break;
                                   }
                               }

                               // Trips are tested first and the pair test sits in the else branch,
                               // so a board with IsFlopXXX true gets ThreeOnBoard only, never a
                               // pair flag as well.
                               if (board.IsFlopXXX)
                               {
                                   res |= FlopBoard.ThreeOnBoard;
                               }
                               else if (board.IsFlopPaired(out int rank, out var pairRank))
                               {
                                   // The two ranks from IsFlopPaired are compared strictly. With
                                   // rank 5 and pairRank 9 the below flag is set, while equal
                                   // ranks, or rank 9 with pairRank 5, take the above flag.
                                   if (rank < pairRank)
                                   {
                                       res |= FlopBoard.BoardPairedBelowThirdCard;
                                   }
                                   else
                                   {
                                       res |= FlopBoard.BoardPairedAboveThirdCard;
                                   }
                               }

                               // The checks run from three suited to two suited, and the last
                               // branch has no condition, so exactly one suit flag is always
                               // added. If both IsFlop3f and IsFlop2f held, only the three-suited
                               // flag would be set.
                               if (board.IsFlop3f)
                               {
                                   res |= FlopBoard.AllThreeCardsOfOneSuit;
                               }
                               else if (board.IsFlop2f)
                               {
                                   res |= FlopBoard.ExactlyTwoCardsOfOneSuit;
                               }
                               else
                               {
                                   res |= FlopBoard.AllThreeCardsOfDifferrentSuit;
                               }

                               // Both gaps are read once into locals. The flags below are not
                               // exclusive, so one board can earn several of them.
                               var highToSecondGap = board.GapFlop1;
                               var secondToThirdGap = board.GapFlop2;
                               // This guard only skips work: with both gaps zero, none of the
                               // inner tests could match anyway, since each one needs a gap of 1,
                               // 2 or 3.
                               if (highToSecondGap != 0 || secondToThirdGap != 0)
                               {

                                   // Gaps 1 and 1 set AllThreeCardsInARow here and also
                                   // AnyTwoCardsAreConnected further down, since that test needs
                                   // only one gap of 1.
                                   if (highToSecondGap == 1 && secondToThirdGap == 1)
                                   {
                                       res |= FlopBoard.AllThreeCardsInARow;
                                   }

                                   // Either order of a 1 and a 2 counts, that is, two non-zero
                                   // gaps summing to 3. For example, gaps 2 then 1 set
                                   // CardsAreInARow1Gap, AnyTwoCardsAreConnected and
                                   // TwoCardsAreGapped together.
                                   if (highToSecondGap == 1 && secondToThirdGap == 2 || highToSecondGap == 2 && secondToThirdGap == 1)
                                   {
                                       res |= FlopBoard.CardsAreInARow1Gap;
                                   }

                                   // The accepted pairs 1+3, 3+1 and 2+2 are every way two
                                   // non-zero gaps of at most 3 can sum to 4. Gaps 4 and 0 are not
                                   // accepted.
                                   if (highToSecondGap == 1 && secondToThirdGap == 3 || highToSecondGap == 3 && secondToThirdGap == 1 || highToSecondGap == 2 && secondToThirdGap == 2)
                                   {
                                       res |= FlopBoard.CardsAreInARow2Gap;
                                   }

                                   // A single gap of 1 on either side is enough, so gaps 1 and 5
                                   // still set AnyTwoCardsAreConnected even though no row flag
                                   // above matched.
                                   if (highToSecondGap == 1 || secondToThirdGap ==1)
                                   {
                                       res |= FlopBoard.AnyTwoCardsAreConnected;
                                   }

                                   // Likewise, one gap of 2 on either side sets TwoCardsAreGapped,
                                   // so gaps 2 and 2 carry both this flag and CardsAreInARow2Gap.
                                   if (highToSecondGap == 2 || secondToThirdGap == 2)
                                   {
                                       res |= FlopBoard.TwoCardsAreGapped;
                                   }
                               }

                               return res;
        }

        /// <summary>
        /// Builds the turn mask in the same manner as the flop: high-card and second-card buckets,
        /// then a bucket for the turn card itself. Overcard, pairing, suit and connectivity flags
        /// for the four-card board follow, each from its own Board property.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static TurnBoard GetTurnMask(Board board)
        {
            TurnBoard res;

            // An empty turn returns default(TurnBoard) before TurnHighCard or TurnCard are read.
            if (board.IsEmptyOnStreet(Streets.Turn))
            {
                return default(TurnBoard);
            }
           
                               // This uses the same bucketing as the flop high card: 14 down to 8
                               // each have a flag and anything else is HighCard72. This assignment
                               // must stay ahead of every |= below.
                               switch (board.TurnHighCard.Rank)
                               {
                                   case 14:
                                       res = TurnBoard.HighCardA;
                                       break;
                                   case 13:
                                       res = TurnBoard.HighCardK;
                                       break;
                                   case 12:
                                       res = TurnBoard.HighCardQ;
                                       break;
                                   case 11:
                                       res =  TurnBoard.HighCardJ;
                                       break;
                                   case 10:
                                       res = TurnBoard.HighCardT;
                                       break;
                                   case 9:
                                       res = TurnBoard.HighCard9;
                                       break;
                                   case 8:
                                       res = TurnBoard.HighCard8;
                                       break;
                                   default:
                                       res = TurnBoard.HighCard72;
                                       break;
                               }

                               // Null-guarded as on the flop. Ranks 13 down to 8 get their own
                               // flag, and any other rank gets SecondCard72.
                               if (board.TurnSecondCard != null)
                               {
                                   switch (board.TurnSecondCard.Rank)
                                   {
                                       case 13:
                                           res |= TurnBoard.SecondCardK;
                                           break;
                                       case 12:
                                           res |= TurnBoard.SecondCardQ;
                                           break;
                                       case 11:
                                           res |= TurnBoard.SecondCardJ;
                                           break;
                                       case 10:
                                           res |= TurnBoard.SecondCardT;
                                           break;
                                       case 9:
                                           res |= TurnBoard.SecondCard9;
                                           break;
                                       case 8:
                                           res |= TurnBoard.SecondCard8;
                                           break;
                                       default:
                                           res |= TurnBoard.SecondCard72;
                                           break;
                                   }
                               }

                               // TurnCard is read without a null check, so it has to be set
                               // whenever the turn is not empty. Its bucket covers 14 down to 8,
                               // like the high card.
                               switch (board.TurnCard.Rank)
                               {
                                   case 14:
                                       res |= TurnBoard.TurnCardA;
                                       break;
                                   case 13:
                                       res |= TurnBoard.TurnCardK;
                                       break;
                                   case 12:
                                       res |= TurnBoard.TurnCardQ;
                                       break;
                                   case 11:
                                       res |= TurnBoard.TurnCardJ;
                                       break;
                                   case 10:
                                       res |= TurnBoard.TurnCardT;
                                       break;
                                   case 9:
                                       res |= TurnBoard.TurnCard9;
                                       break;
                                   case 8:
                                       res |= TurnBoard.TurnCard8;
                                       break;
                                   default:
                                       res |= TurnBoard.TurnCard72;
                                       break;
                               }

                               // The overcard flag does not depend on the rank buckets above and
                               // can sit alongside any of them.
                               if (board.IsTurnOverCard)
                               {
                                   res |= TurnBoard.TurnIsAnOverCard;
                               }

                               // The pairing patterns form an else-if chain tested in the order
                               // xxyz, xxyy, xxxy, xxxx. Only the first true one is added, and
                               // when all are false no pairing flag is set.
                               if (board.IsTurnXXYZ)
                               {
                                   res |=TurnBoard.xxyz;
                               }
                               else if (board.IsTurnXXYY)
                               {
                                   res |= TurnBoard.xxyy;
                               }
                               else if (board.IsTurnXXXY)
                               {
                                   res |= TurnBoard.xxxy;
                               }
                               else if (board.IsTurnXXXX)
                               {
                                   res |= TurnBoard.xxxx;
                               }

                               // The four-suited test comes first. TurnIsTheThirdCardOfSuit needs
                               // both IsFlop2f on the flop and IsTurnBoard3f on the four-card
                               // board; failing that, a rainbow board gets its flag. When none of
                               // the three hold, no suit flag is added.
                               if (board.IsTurnBoard4f)
                               {
                                   res |= TurnBoard.AllFourCardsOfOneSuit;
                               }
                               else if (board.IsFlop2f && board.IsTurnBoard3f)
                               {
                                   res |= TurnBoard.TurnIsTheThirdCardOfSuit;
                               }
                               else if (board.IsTurnBoardRainbow)
                               {
                                   res |= TurnBoard.FourDifferentSuitOnBoard;
                               }

                               // AllFourCardsInRow comes from its own test and does not exclude
                               // the gap flags below.
                               if (board.IsTurnBoard4s)
                               {
                                   res |= TurnBoard.AllFourCardsInRow;
                               }

                               // The zero check keeps a value of 0 from passing the <= 2 test. A
                               // smallest non-zero gap of 1 or 2 sets the flag, while 0, or 3 and
                               // above, do not.
                               if (board.MinNonZeroGapTurn != 0 && board.MinNonZeroGapTurn <= 2)
                               {
                                   res |= TurnBoard.AtLeast2CardsWith1Gap;
                               }

                               // This sets the same flag again for boards whose four ranks all
                               // come from 14, 2, 3, 4 and 5 and for which IsDistinct holds on the
                               // rank list; ranks 14, 2, 4, 5 pass the first test, for instance.
                               // Because it is ORed, a board already flagged above is left
                               // unchanged. ToList materialises the ranks, and TurnBoardCards is
                               // enumerated twice.
                               if (board.TurnBoardCards.All(x => x.Rank == 3 || x.Rank == 2 || x.Rank == 14 || x.Rank==4 || x.Rank == 5 ) &&
                                   board.TurnBoardCards.Select(x => x.Rank).ToList().IsDistinct())
                               {
                                   res |= TurnBoard.AtLeast2CardsWith1Gap;
                               }

                               // This is checked apart from AllFourCardsInRow, so a board for
                               // which both properties are true carries both flags.
                               if (board.IsTurnBoardInARowWith1Gap)
                               {
                                   res |= TurnBoard.AllFourCardsInRowWithGap;
                               }

                               return res;
        }

        /// <summary>
        /// Builds the river mask from the five-card board: high-card, second-card and river-card
        /// buckets, then overcard, pairing, flush and straight flags. Unlike on the earlier
        /// streets, the flush flags here can combine with each other.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static RiverBoard GetRiverMask(Board board)
        {
            RiverBoard res;

            // An empty river returns default(RiverBoard) before any river card is read.
            if (board.IsEmptyOnStreet(Streets.River))
            {
                return default(RiverBoard);
            }

            // The bucketing is the same as on the earlier streets, and this plain assignment comes
            // first so the |= steps below build on it.
            switch (board.RiverHighCard.Rank)
                               {
                                   case 14:
                                       res = RiverBoard.HighCardA;
                                       break;
                                   case 13:
                                       res = RiverBoard.HighCardK;
                                       break;
                                   case 12:
                                       res = RiverBoard.HighCardQ;
                                       break;
                                   case 11:
                                       res = RiverBoard.HighCardJ;
                                       break;
                                   case 10:
                                       res = RiverBoard.HighCardT;
                                       break;
                                   case 9:
                                       res = RiverBoard.HighCard9;
                                       break;
                                   case 8:
                                       res = RiverBoard.HighCard8;
                                       break;
                                   default:
                                       res = RiverBoard.HighCard72;
                                       break;
                               }
                               // Unlike the flop and turn, RiverSecondCard has no null guard here,
                               // so it has to be non-null whenever the river is not empty. Ranks
                               // 13 down to 8 get flags, and any other rank takes SecondCard72.
                               switch (board.RiverSecondCard.Rank)
                               {
                                   case 13:
                                       res |= RiverBoard.SecondCardK;
                                       break;
                                   case 12:
                                       res |= RiverBoard.SecondCardQ;
                                       break;
                                   case 11:
                                       res |= RiverBoard.SecondCardJ;
                                       break;
                                   case 10:
                                       res |= RiverBoard.SecondCardT;
                                       break;
                                   case 9:
                                       res |= RiverBoard.SecondCard9;
                                       break;
                                   case 8:
                                       res |= RiverBoard.SecondCard8;
                                       break;
                                   default:
                                       res |= RiverBoard.SecondCard72;
                                       break;
                               }
                               // The river-card bucket covers 14 down to 8 individually, and ranks
                               // such as 6 fall into RiverCard72.
                               switch (board.RiverCard.Rank)
                               {
                                   case 14:
                                       res |= RiverBoard.RiverCardA;
                                       break;
                                   case 13:
                                       res |= RiverBoard.RiverCardK;
                                       break;
                                   case 12:
                                       res |= RiverBoard.RiverCardQ;
                                       break;
                                   case 11:
                                       res |= RiverBoard.RiverCardJ;
                                       break;
                                   case 10:
                                       res |= RiverBoard.RiverCardT;
                                       break;
                                   case 9:
                                       res |= RiverBoard.RiverCard9;
                                       break;
                                   case 8:
                                       res |= RiverBoard.RiverCard8;
                                       break;
                                   default:
                                       res |= RiverBoard.RiverCard72;
                                       break;
                               }

                               // The overcard flag does not depend on the buckets above.
                               if (board.IsRiverOvercard)
                               {
                                   res |= RiverBoard.RiverIsOvercard;
                               }

                               // This else-if chain runs in the order xxyyz, xxxyz, xxxyy, xxxxy.
                               // It adds at most one pairing flag, the first match wins, and none
                               // is added when all are false.
                               if (board.IsRiverXXYYZ)
                               {
                                   res |= RiverBoard.xxyyz;
                               }
                               else if (board.IsRiverXXXYZ)
                               {
                                   res |= RiverBoard.xxxyz;
                               }
                               else if (board.IsRiverXXXYY)
                               {
                                   res |=RiverBoard.xxxyy;
                               }
                               else if (board.IsRiverXXXXY)
                               {
                                   res |= RiverBoard.xxxxy;
                               }

                               // The two flush tests are separate ifs rather than an else chain,
                               // so a board for which both IsRiverBoard5f and IsRiverBoard4f are
                               // true gets both flags.
                               if (board.IsRiverBoard5f)
                               {
                                   res |= RiverBoard.FiveFlushCardOnBoard;
                               }

                               if (board.IsRiverBoard4f)
                               {
                                   res |= RiverBoard.FourFlushCardsOnBoard;
                               }

                               // ThirdCardToFlush needs a two-suited flop or turn, a turn board
                               // that is not three-suited, and a river board that is. IsFlop2f
                               // true, IsTurnBoard3f false and IsRiverBoard3f true set it, while
                               // IsTurnBoard3f true blocks it whatever the river brings.
                               if ((board.IsFlop2f || board.IsTurn2f) && (board.IsTurnBoard3f == false && board.IsRiverBoard3f) )
                               {
                                       res |= RiverBoard.ThirdCardToFlush;
                               }

                               // The three straight tests are independent ifs, so StraightOnBoard,
                               // FourCardInRowWith1Gap and FourCardsInARow can all be set together
                               // when their properties agree.
                               if (board.IsRiver5s)
                               {
                                   res |= RiverBoard.StraightOnBoard;
                               }

                               if (board.IsRiverBoardInARowWith1Gap)
                               {
                                   res |= RiverBoard.FourCardInRowWith1Gap;
                               }

                               if (board.IsRiverBoard4s)
                               {
                                   res |= RiverBoard.FourCardsInARow;
                               }

                               return res;
        }
    }
}
