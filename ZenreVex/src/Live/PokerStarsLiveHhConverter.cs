/*
 * Renders a finished live hand state as PokerStars-style hand history text. The output runs from
 * header, seats and forced bets, through hero cards and each street's actions, to uncalled-bet,
 * collection or showdown lines, and ends with a per-seat summary. Seat numbers are zero-based in
 * the state and printed one-based. Amounts use the invariant culture, and lines are joined with
 * "\n". The board read at the start feeds both the street headers and the summary.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using Common;
using ZenreVex.Common;
using ZenreVex.Live.Entities;
using ZenreVex.Poker;

namespace ZenreVex.Live {
  public class PokerStarsLiveHhConverter : ILiveHhConverter {
    public String Convert(HandStateLive state) {
      Board board = state.Board.Board;

      StringBuilder text = new StringBuilder();

      InitialHandStateLive initialState = state.InitialState;

      text.Append(String.Format("PokerStars Hand #{0}:  Hold'em No Limit (${1}/${2} USD) - {3}", initialState.GameNumber, initialState.SBAmount.ToString(CultureInfo.InvariantCulture), initialState.BBAmount.ToString(CultureInfo.InvariantCulture), initialState.StartDate.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture)));
      text.Append(String.Format("\nTable '{0}' {1}-max Seat #{2} is the button", initialState.TableName, initialState.TableSize, initialState.DealerSeatNmb + 1));
      foreach (var seat in initialState.Seats) {
        text.Append(String.Format("\nSeat {0}: {1} (${2} in chips)", seat.SeatNmb + 1, seat.Nickname, seat.Stacksize.ToString(CultureInfo.InvariantCulture)));
      }

      // First throws InvalidOperationException when no seat is flagged as a blind poster, and the
      // posted figures are the table's SB and BB amounts.
      var sb = initialState.Seats.First(x => x.PostedSmallBlind);
      text.Append(String.Format("\n{0}: posts small blind ${1}", sb.Nickname, initialState.SBAmount.ToString(CultureInfo.InvariantCulture)));
      var bb = initialState.Seats.First(x => x.PostedBigBlind);
      text.Append(String.Format("\n{0}: posts big blind ${1}", bb.Nickname, initialState.BBAmount.ToString(CultureInfo.InvariantCulture)));

      if (initialState.Ante > 0) {
        // One ante line is written for every seat listed, at the table ante amount.
        foreach (var seat in initialState.Seats) {
          text.Append(String.Format("\n{0}: posts the ante ${1}", seat.Nickname, initialState.Ante.ToString(CultureInfo.InvariantCulture)));
        }
      }

      text.Append("\n*** HOLE CARDS ***");
      if (initialState.HasHero) {
        // First throws here if HasHero is set but no seat is flagged IsHero, and missing hero
        // cards throw just below.
        var heroPocketCards = initialState.Seats.First(x => x.IsHero).PocketCards;
        String heroCards = heroPocketCards == null ? null : heroPocketCards.AbbreviationAhJs.SplitCards(" ");
        if (heroCards == null) {
          throw new InvalidOperationException("Hero don't have known pocket cards");
        }
        text.Append(String.Format("\nDealt to {0} [{1}]", initialState.Heroname, heroCards));
      }

      foreach (var streetActions in state.StreetActions) {
        // streetBet holds the highest bet on the street and starts at the big blind preflop; with
        // BB 2, a raise to 6 writes "raises $4 to $6", and a re-raise to 18 writes "$12 to $18".
        double streetBet = streetActions.Street == Streets.Preflop ? initialState.BBAmount : 0;
        if (streetActions.Street != Streets.Preflop) {
          // The header is the street enum name in upper case, for example FLOP.
          text.Append(String.Format("\n*** {0} ***", streetActions.Street.ToString().ToUpper()));
          if (streetActions.Street == Streets.Flop) {
            text.Append(String.Format(" [{0}]", board.GetStreetBoardString(Streets.Flop).SplitCards(" ")));
          }
          else if (streetActions.Street == Streets.Turn) {
            // The turn header shows the flop cards and then the turn card in a second bracket, and
            // the river header shows the four cards up to the turn and then the river card.
            text.Append(String.Format(" [{0}] [{1}]", board.GetStreetBoardString(Streets.Flop).SplitCards(" "), board.TurnCard.Abbreviation));
          }
          else {
            text.Append(String.Format(" [{0}] [{1}]", board.GetStreetBoardString(Streets.Turn).SplitCards(" "), board.RiverCard.Abbreviation));
          }
        }

        foreach (var actionData in streetActions.Actions) {
          // The verb is the lower-cased action type with "s" added, so Call gives "calls" and
          // Raise gives "raises".
          text.Append(String.Format("\n{0}: {1}s", initialState.GetNickname(actionData.SeatNmb), actionData.ActionType.ToString().ToLower()));

          // Amounts close to zero are left out, so checks and folds print no dollar figure.
          if (!actionData.Amount.IsAlmostZero()) {
            text.Append(String.Format(" ${0}", (actionData.ActionType == ActionTypes.Raise ? actionData.Amount - streetBet : actionData.Amount).ToString(CultureInfo.InvariantCulture)));
          }

          // A raise writes what it adds to the highest bet after the verb and its total after "to".
          if (actionData.ActionType == ActionTypes.Raise) {
            text.Append(String.Format(" to ${0}", actionData.Amount.ToString(CultureInfo.InvariantCulture)));
            streetBet = actionData.Amount;
          }
          else if (actionData.ActionType == ActionTypes.Bet) {
            // A bet sets the street level that later raise increments are measured from, while
            // calls leave it unchanged.
            streetBet = actionData.Amount;
          }
        }
      }

      SummaryDataLive summary = state.CalculateSummaryData();

      if (!summary.UncalledBet.IsAlmostZero()) {
        text.Append(String.Format("\nUncalled bet (${0}) returned to {1}", summary.UncalledBet.ToString(CultureInfo.InvariantCulture), initialState.GetNickname(summary.UncalledBetSetNmb)));
      }

      // A showdown is printed only when the hand reached the river and the last non-fold action on
      // the final street was a call or check.
      var lastAction = state.StreetActions.Last().LastNonFoldAction;
      bool isShowDown = state.LastStreet == Streets.River && (lastAction == ActionTypes.Call || lastAction == ActionTypes.Check);

      var winners = state.CalculateWinners();
      // Pot is total investment minus the returned uncalled bet; investments of 10 and 30 with 20
      // uncalled give a pot of 20.
      var pot = summary.Investments.Sum() - summary.UncalledBet;

      if (isShowDown == false) {
        // Without a showdown, the whole pot is credited to the seat recorded as UncalledBetSetNmb.
        text.Append(String.Format("\n{0} collected ${1} from pot", initialState.GetNickname(summary.UncalledBetSetNmb), pot.ToString(CultureInfo.InvariantCulture)));
      }
      else {
        text.Append("\n*** SHOW DOWN ***");
        foreach (var seat in initialState.Seats) {
          // The hero's cards are skipped here because they already appear in the "Dealt to" line.
          if (seat.PocketCards != null && !seat.IsHero) {
            text.Append(String.Format("\n{0}: shows [{1}]", seat.Nickname, seat.PocketCards.AbbreviationAhJs.SplitCards(" ")));
          }
        }

        foreach (var winner in winners) {
          text.Append(String.Format("\n{0} collected ${1} from pot", winner.Nickname, winner.Pot.ToString(CultureInfo.InvariantCulture)));
        }
      }

      text.Append("\n*** SUMMARY ***");

      text.Append(String.Format("\nTotal pot ${0} | Rake $0", pot.ToString(CultureInfo.InvariantCulture)));

      if (board != null) {
        text.Append(String.Format("\nBoard [{0}]", board.BoardStr.SplitCards(" ")));
      }

      foreach (var seat in initialState.Seats) {
        // Folded seats get a short line, winners get a showed or collected line, non-hero losers
        // with known cards are shown as mucked, and any other seat gets no summary line.
        if (state.IsFolded(seat.SeatNmb)) {
          text.Append(String.Format("\nSeat {0}: {1} folded", seat.SeatNmb + 1, seat.Nickname));
        }
        else {
          var w = winners.FirstOrDefault(x => x.SeatNmb == seat.SeatNmb);
          if (w != null) {
            if (w.Cards != null) {
              text.Append(String.Format("\nSeat {0}: {1} showed [{2}]", seat.SeatNmb + 1, seat.Nickname, seat.PocketCards.AbbreviationAhJs.SplitCards(" ")));
              // "and won" is appended only when the winner's share is not close to zero.
              if (!w.Pot.IsAlmostZero()) {
                text.Append(String.Format(" and won (${0})", w.Pot.ToString(CultureInfo.InvariantCulture)));
              }
            }
            else {
              text.Append(String.Format("\nSeat {0}: {1} collected (${2})", seat.SeatNmb + 1, seat.Nickname, w.Pot.ToString(CultureInfo.InvariantCulture)));
            }

            continue;
          }

          if (seat.PocketCards != null && !seat.IsHero) {
            text.Append(String.Format("\nSeat {0}: {1} mucked [{2}]", seat.SeatNmb + 1, seat.Nickname, seat.PocketCards.AbbreviationAhJs.SplitCards(" ")));
            continue;
          }
        }
      }

      return text.ToString();
    }
  }
}
