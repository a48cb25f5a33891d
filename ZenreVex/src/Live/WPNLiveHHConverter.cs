/*
 * Renders a live hand's start data and action list as hand-history text, appending line by line to
 * a StringBuilder. Header lines give the start time, game number, blinds, prefixed table name,
 * game type and table size. Seats, antes, blinds, any straddle and hole-card lines follow. Actions
 * are then walked in list order: deals add street headers, player actions add verb lines, and a
 * summary adds returned bets, pot, board and one result line per seat. Dates use one fixed format
 * under invariant culture.
 */
using System.Globalization;
using System.Linq;
using System.Text;
using Common;
using ZenreVex.Common;
using JalriVo;
using JalriVo.HandHistoryConverter;
using JalriVo.LiveActions;

namespace ZenreVex.Live
{
    public class WPNLiveHhConverter : ILiveActionHhConverter
    {
        /// <summary>
        /// Placed right before the table name in the game ID line, with no separator between them.
        /// </summary>
        private readonly string _tableNamePrefix;

        /// <summary>
        /// The prefix names the room the text is read back as, e.g. "PMS_".
        /// </summary>
        public WPNLiveHhConverter(string tableNamePrefix)
        {
            _tableNamePrefix = tableNamePrefix;
        }

        /// <summary>
        /// Returns the builder rather than a string, so callers convert it with ToString.
        /// </summary>
        public StringBuilder Convert(JalriVo.LiveActions.LiveHandActions liveHandActions)
        {
            StringBuilder hh = new StringBuilder();
            StartHandLive startHandLive = liveHandActions.StartHandLive;
            hh.AppendLine(string.Format("Game started at: {0}", startHandLive.Date.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture)));
            // With game 123, prefix "X_", table "T1", a non-Omaha start and 6 seats, the line
            // reads "Game ID: 123 sb/bb X_T1 (Hold'em) 6-max", where sb and bb come from
            // ToInvariantString.
            hh.AppendLine(string.Format("Game ID: {0} {1}/{2} {3}{4} ({5}) {6}-max", new object[] { startHandLive.GameNumber, startHandLive.SBAmount.ToInvariantString(), startHandLive.BBAmount.ToInvariantString(), _tableNamePrefix, startHandLive.TableName, startHandLive.IsOmaha ? "Omaha" : "Hold'em", startHandLive.TableSize }));
            hh.AppendLine(string.Format("Seat {0} is the button", startHandLive.GetDealerSeatNmb()));
            foreach (JalriVo.PlayerSeatInfoLive seat in startHandLive.Seats)
            {
                hh.AppendLine(string.Format("Seat {0}: {1} ({2}).", seat.SeatNmb, seat.Nickname, seat.Stacksize.ToInvariantString()));
            }
            // Ante lines are written for every seat in seat-list order, and only when the ante is
            // above zero.
            if (startHandLive.Ante > 0.0)
            {
                foreach (JalriVo.PlayerSeatInfoLive seat in startHandLive.Seats)
                {
                    hh.AppendLine(string.Format("Player {0} ante ({1})", seat.Nickname, startHandLive.Ante.ToInvariantString()));
                }
            }
            hh.AppendLine(string.Format("Player {0} has small blind ({1})", startHandLive.GetSmallBlind().Nickname, startHandLive.SBAmount.ToInvariantString()));
            hh.AppendLine(string.Format("Player {0} has big blind ({1})", startHandLive.GetBigBlind().Nickname, startHandLive.BBAmount.ToInvariantString()));
            if (startHandLive.HasStraddle)
            {
                hh.AppendLine(string.Format("Player {0} straddle ({1})", startHandLive.GetStraddlePoster().Nickname, startHandLive.Straddle.ToInvariantString()));
            }
            foreach (JalriVo.PlayerSeatInfoLive seat in startHandLive.Seats)
            {
                // Hero cards are cut as two 2-character cards from the start of the string, so it
                // needs at least four characters, and anything past them is not written here.
                // Every other seat gets two unnamed deal lines.
                if (seat.IsHero && seat.PocketCards != null)
                {
                    hh.AppendLine(string.Format("Player {0} received card: [{1}]", seat.Nickname, seat.PocketCards.Substring(0, 2)));
                    hh.AppendLine(string.Format("Player {0} received card: [{1}]", seat.Nickname, seat.PocketCards.Substring(2, 2)));
                }
                else
                {
                    hh.AppendLine(string.Format("Player {0} received a card.", seat.Nickname));
                    hh.AppendLine(string.Format("Player {0} received a card.", seat.Nickname));
                }
            }
            Street street = Street.Preflop;
            // Board stays null until a deal is seen, and only after that does the summary print a
            // Board line.
            string board = null;
            System.DateTime endDate = startHandLive.Date;
            foreach (ILiveAction liveAction in liveHandActions.Actions)
            {
                if (liveAction is DealLive)
                {
                    DealLive dealLive = (DealLive)liveAction;
                    street = dealLive.Street;
                    // Street names are upper-cased, so Flop gives "*** FLOP ***".
                    string streetLine = string.Format("*** {0} ***", street.ToString().ToUpper());
                    // Flop lists the whole board, and turn lists the flop board then the new
                    // cards. Any other street, river included, lists the turn board then the new
                    // cards.
                    if (street == Street.Flop)
                    {
                        streetLine += string.Format(": [{0}]", dealLive.Board.SplitCards(" "));
                    }
                    else if (street == Street.Turn)
                    {
                        streetLine += string.Format(": [{0}] [{1}]", dealLive.FlopBoard.SplitCards(" "), dealLive.StreetCards);
                    }
                    else
                    {
                        streetLine += string.Format(": [{0}] [{1}]", dealLive.TurnBoard.SplitCards(" "), dealLive.StreetCards);
                    }
                    hh.AppendLine(streetLine);
                    board = dealLive.Board;
                }
                else if (liveAction is ActionLive)
                {
                    ActionLive actionLive = (ActionLive)liveAction;
                    // The verb is the lower-cased action type plus "s", so a raise by nickname X
                    // reads "Player X raises".
                    string actionLine = string.Format("Player {0} {1}s", startHandLive.GetNickname(actionLive.SeatNmb), actionLive.Type.ToString().ToLower());
                    // An amount is added only when it is set and not almost zero. A raise writes
                    // its RaiseAmountDifference instead, read with Value, so that value must be
                    // set for such raises.
                    if (actionLive.Amount.HasValue && !actionLive.Amount.Value.IsAlmostZero())
                    {
                        actionLine += string.Format(" ({0})", actionLive.Type == ActionType.Raise ? actionLive.RaiseAmountDifference.Value.ToInvariantString() : actionLive.Amount.Value.ToInvariantString());
                    }
                    hh.AppendLine(actionLine);
                }
                else if (liveAction is SummaryLive)
                {
                    SummaryLive summaryLive = (SummaryLive)liveAction;
                    // With several summaries, the last one's date becomes the end time.
                    endDate = summaryLive.Date;
                    // Only positive returned bets are listed, and the inner check also drops
                    // almost-zero ones. These lines come before the summary header.
                    foreach (SummaryPlayerInfoLive item in from x in summaryLive.SummaryPlayerInfos
                                                           where x.ReturnedBet.HasValue && x.ReturnedBet > 0.0
                                                           select x)
                    {
                        if (!item.ReturnedBet.Value.IsAlmostZero())
                        {
                            hh.AppendLine(string.Format("Uncalled bet ({0}) returned to {1}", item.ReturnedBet.Value.ToString(CultureInfo.InvariantCulture), startHandLive.GetNickname(item.SeatNmb)));
                        }
                    }
                    hh.AppendLine("------ Summary ------");
                    // Rake is always written as 0.
                    hh.AppendLine(string.Format("Pot: {0}. Rake 0", summaryLive.FinalPot.ToInvariantString()));
                    if (board != null)
                    {
                        hh.AppendLine(string.Format("Board: [{0}]", board.SplitCards(" ")));
                    }
                    // One line per start seat: the hero gets a leading "*", and any seat whose
                    // cards are known shows them, not just the hero.
                    foreach (JalriVo.PlayerSeatInfoLive seat in startHandLive.Seats)
                    {
                        string summaryLine = string.Empty;
                        if (seat.IsHero)
                        {
                            summaryLine += "*";
                        }
                        if (seat.PocketCards != null)
                        {
                            summaryLine += string.Format("Player {0} shows: [{1}].", seat.Nickname, seat.PocketCards.SplitCards(" "));
                        }
                        else
                        {
                            summaryLine += string.Format("Player {0} doesn't show cards.", seat.Nickname);
                        }
                        SummaryPlayerInfoLive summaryPlayerInfoLive = summaryLive.FindPlayerInfo(seat.SeatNmb);
                        // A seat missing from the summary collects 0, and Bets and Wins are always
                        // written as 0.
                        double? potWon = summaryPlayerInfoLive?.PotWon;
                        summaryLine += $" Bets: 0. Collects: {(potWon ?? 0.0).ToInvariantString()}. Wins: 0";
                        hh.AppendLine(summaryLine);
                    }
                }
            }
            // A hand without a summary ends at its start date.
            hh.AppendLine(string.Format("Game ended at: {0}", endDate.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture)));
            return hh;
        }
    }
}
