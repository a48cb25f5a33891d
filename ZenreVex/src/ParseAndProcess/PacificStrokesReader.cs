/*
 * Extends the base stroke reader so that a big-blind poster with no seat line of their own is
 * still recorded. The first such line creates a player seated after the small blind and adds it to
 * both player lists.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    public class PacificStrokesReader : StrokesReader
    {
        /// <summary>
        /// Limits the fallback to one created player per reader instance.
        /// </summary>
        private bool _bbPosterFound;
        
        public PacificStrokesReader(IList<string> strokes, HandParseResult handParseResult)
            : base(strokes, handParseResult)
        {
        }

        public PacificStrokesReader(IList<string> strokes)
            : base(strokes)
        {
        }

        public override PlayerParsedData ReadPlayer()
        {
            var player = base.ReadPlayer();

            // The fallback only runs when the base reader found no player on this line.
            if (player == null && !_bbPosterFound && CurrentStroke.IndexOf("posts big blind", System.StringComparison.Ordinal) != -1)
            {
                _bbPosterFound = true;

                HandParseResult.BBPosterFoundPacificProxy = true;

                // The nickname is the text before " posts big blind". The extra minus one drops
                // the separating space. The stack is set to 100 big blinds, so BBAmount must
                // already be read.
                var bbData = new PlayerParsedData
                {
                    Nickname = CurrentStroke.Substring(0, CurrentStroke.IndexOf("posts big blind", System.StringComparison.Ordinal) - 1).Trim(),
                    Stacksize = HandParseResult.BBAmount.Value*100
                };

                // Requires a player already marked as the small-blind poster, because First throws
                // otherwise. Seats wrap past the table size (10 when it is unknown): with the
                // small blind in seat 6 at a 6-seat table, 7 becomes 1.
                var seatNmb = PlayersSorted.First(x => x.PostedSmallBlind == true).SeatNmb + 1;
                if (seatNmb > (HandParseResult.TableSize ?? 10))
                    seatNmb = 1;

                bbData.SeatNmb = seatNmb;
                bbData.PostedBigBlind = true;

                PlayersSorted.Add(bbData);
                // Keeps the search list ordered by descending nickname length, and the hand result
                // ordered by seat.
                PlayersSorted.SortBy(x => -x.Nickname.Length);

                HandParseResult.PlayersParseData.Add(bbData);
                HandParseResult.PlayersParseData.SortBy(x => x.SeatNmb);
                Current.SkipTo(bbData.Nickname.Length);

                return bbData;
            }
            return player;
        }
    }
}
