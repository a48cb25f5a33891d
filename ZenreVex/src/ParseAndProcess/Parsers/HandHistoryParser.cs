using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess.Parsers
{
    /// <summary>
    /// Reads the hand-history texts the program reads and writes: PokerStars (as the live
    /// converter writes it), WPN ("Game started at:") and Pacific (888poker). Amounts of a raise
    /// are kept as the street total raised to.
    /// </summary>
    public static class HandHistoryParser
    {
        public static HandParseResult Parse(string hh)
        {
            // Splitting on both CR and LF and trimming drops blank lines. lines[0] is therefore
            // the first line with text.
            var lines = hh.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).Where(x => x.Length > 0).ToList();
            if (lines.Count == 0)
                throw new HandProcessingException("Empty hand history");
            HandParseResult res;
            // The format is chosen from the first line only. Pacific is also recognised by
            // "888poker" on the second line.
            if (lines[0].StartsWith("PokerStars", StringComparison.Ordinal))
                res = ParsePokerStars(lines);
            else if (lines[0].StartsWith("Game started at:", StringComparison.Ordinal))
                res = ParseWpn(lines);
            else if (lines[0].StartsWith("#Game No", StringComparison.Ordinal) || lines.Count > 1 && lines[1].Contains("888poker"))
                res = ParsePacific(lines);
            else
                throw new HandProcessingException("Unknown hand history format: " + lines[0]);
            // The board is the street cards joined in the order the streets were added.
            res.Board = string.Concat(res.StreetDatas.Where(x => x.StreetBoardCards != null).SelectMany(x => x.StreetBoardCards).Select(x => x.Abbreviation));
            return res;
        }

        #region PokerStars

        private static HandParseResult ParsePokerStars(List<string> lines)
        {
            var strokes = new StrokesReader(lines);
            var res = strokes.HandParseResult;
            var bets = new Dictionary<PlayerParsedData, double>();
            var header = lines[0];
            res.Room = Rooms.PokerStars;
            res.GameNumber = new StringReader(header).SkipAfter("Hand #").ReadLong();
            res.IsZoom = header.Contains("Zoom");
            // This has to run before the tournament block, which copies IsOmaha and IsLimit.
            ReadGame(res, header);
            res.Currency = ReadCurrency(header);
            res.DatePlayed = ReadDate(header, @"\d{4}/\d{2}/\d{2} \d{1,2}:\d{2}:\d{2}", "yyyy/MM/dd H:mm:ss");
            // The last "(a/b)" group in the header is taken as the blinds, so an earlier bracketed
            // pair is not read as them. A three-letter currency code is allowed before the closing
            // bracket.
            var blinds = Regex.Matches(header, @"\(([^()/]+)/([^()/ ]+)( [A-Z]{3})?\)").Cast<Match>().LastOrDefault() ?? throw new HandProcessingException("No blinds");
            res.SBAmount = new StringReader(blinds.Groups[1].Value).ReadDouble();
            res.BBAmount = new StringReader(blinds.Groups[2].Value).ReadDouble();
            if (header.Contains("Tournament #"))
            {
                var reader = new StringReader(header).SkipAfter("Tournament #");
                res.TournamentInfo = new TournamentInfo { Room = res.Room, TournamentId = reader.ReadLong(), Currency = res.Currency, IsOmaha = res.IsOmaha, IsLimit = res.IsLimit };
                // This matches "a+b" or "a+b+c". With three parts the last is the rake, for
                // example "$5+$5+$1" gives BuyIn 11, Rake 1 and HasBounty. With two parts,
                // "$10+$1" gives BuyIn 11 and Rake 1.
                var buyIn = Regex.Match(header, @", [$€£]?([\d.]+)\+[$€£]?([\d.]+)(\+[$€£]?([\d.]+))?");
                if (buyIn.Success)
                {
                    var parts = new[] { 1, 2, 4 }.Select(i => buyIn.Groups[i].Success ? double.Parse(buyIn.Groups[i].Value, CultureInfo.InvariantCulture) : 0).ToList();
                    res.TournamentInfo.BuyIn = parts.Sum();
                    res.TournamentInfo.Rake = parts[buyIn.Groups[4].Success ? 2 : 1];
                    res.TournamentInfo.HasBounty = buyIn.Groups[4].Success;
                }
            }

            var section = "header";
            int posts = 0;
            while (strokes.MoveNext())
            {
                var line = strokes.CurrentStroke;
                if (line.StartsWith("Table '", StringComparison.Ordinal))
                {
                    // The name runs from after "Table '" (7 characters) to the last quote, so
                    // quotes inside the name are kept.
                    res.TableName = line.Substring(7, line.LastIndexOf('\'') - 7);
                    var reader = new StringReader(line, res).SkipTo(line.LastIndexOf('\'') + 1);
                    res.TableSize = reader.ReadInt();
                    res.DealerSeatNmb = reader.SkipAfter("#").ReadInt();
                    if (res.TournamentInfo != null)
                        res.TournamentInfo.TableSize = res.TableSize ?? 0;
                    continue;
                }
                if (line.StartsWith("***", StringComparison.Ordinal))
                {
                    // Every "***" line switches the section. Only FLOP, TURN and RIVER start a
                    // street.
                    section = line.Contains("SUMMARY") ? "summary" : line.Contains("SHOW DOWN") ? "showdown" : "actions";
                    var street = line.Contains("FLOP") ? Streets.Flop : line.Contains("TURN") ? Streets.Turn : line.Contains("RIVER") ? Streets.River : (Streets?)null;
                    if (street != null)
                        NewStreet(res, street.Value, line.Substring(line.LastIndexOf('[')), bets);
                    continue;
                }
                // Seat lines count as seating only before the first "***". Seat lines in the
                // summary are handled below.
                if (section == "header" && line.StartsWith("Seat ", StringComparison.Ordinal))
                {
                    if (!line.Contains("sitting out") && !line.Contains("out of hand"))
                        res.PlayersParseData.Add(new PlayerSeatReader().ReadPlayerOnSeat(strokes.Current, true));
                    strokes.SetPlayers(res.PlayersParseData);
                    continue;
                }
                if (line.StartsWith("Dealt to ", StringComparison.Ordinal) && line.Contains("["))
                {
                    // Skips "Dealt to " (9 characters).
                    strokes.Current.Skip(9);
                    var player = strokes.ReadPlayer();
                    // Only the first "Dealt to" line with cards sets the hero; later ones are
                    // ignored.
                    if (player != null && !res.PlayersParseData.Any(x => x.IsHero))
                    {
                        player.IsHero = true;
                        player.PocketCards = ReadBracket(line);
                    }
                    continue;
                }
                // In the summary only shown or mucked cards are read, so "collected" lines there
                // are not counted a second time.
                if (section == "summary")
                {
                    if (line.StartsWith("Seat ", StringComparison.Ordinal) && (line.Contains("showed [") || line.Contains("mucked [")))
                    {
                        strokes.Current.SkipAfter(": ");
                        var player = strokes.ReadPlayer();
                        if (player != null)
                            player.PocketCards = ReadBracket(line);
                    }
                    continue;
                }
                // Lines that do not start with a known player name are skipped.
                var p = strokes.ReadPlayer();
                if (p == null)
                    continue;
                var playerReader = new PlayerStrokeReader(p, strokes.Current);
                var rest = strokes.Current.Rest;
                if (rest.StartsWith(" collected ", StringComparison.Ordinal))
                    playerReader.ReadPotWonAtSdAfter("collected");
                else if (rest.StartsWith(": shows [", StringComparison.Ordinal))
                    p.PocketCards = ReadBracket(rest);
                else if (rest.StartsWith(": posts small & big blinds", StringComparison.Ordinal))
                    Post(res, p, bets, ref posts, playerReader.MoveAfter("blinds"), x => x.ReadBBAmount(), true);
                else if (rest.StartsWith(": posts small blind", StringComparison.Ordinal))
                    Post(res, p, bets, ref posts, playerReader.MoveAfter("blind"), x => x.ReadSBAmount(), false);
                else if (rest.StartsWith(": posts big blind", StringComparison.Ordinal))
                    Post(res, p, bets, ref posts, playerReader.MoveAfter("blind"), x => x.ReadBBAmount(), false);
                else if (rest.StartsWith(": posts straddle", StringComparison.Ordinal))
                    Straddle(res, p, bets, playerReader.MoveAfter("straddle").Reader.ReadDouble());
                else if (rest.StartsWith(": posts the ante", StringComparison.Ordinal))
                {
                    playerReader.MoveAfter("ante").ReadAnte();
                    p.PostedAnte = true;
                }
                else if (section == "actions" && rest.StartsWith(": ", StringComparison.Ordinal))
                {
                    var verb = strokes.Current.Skip(2).ReadUntil(" ");
                    var type = ToActionType(verb);
                    // Unknown verbs are ignored.
                    if (type == null)
                        continue;
                    // A PokerStars raise is read after " to ", which is already the street total.
                    // Call and bet amounts are the next number.
                    var amount = type == ActionTypes.Raise ? strokes.Current.SkipAfter(" to ").ReadDouble() :
                        type == ActionTypes.Call || type == ActionTypes.Bet ? strokes.Current.ReadDouble() : 0;
                    AddAction(res, p, type.Value, amount, rest.Contains("all-in"), bets);
                }
            }
            return res;
        }

        #endregion

        #region WPN

        private static HandParseResult ParseWpn(List<string> lines)
        {
            var strokes = new StrokesReader(lines);
            var res = strokes.HandParseResult;
            var bets = new Dictionary<PlayerParsedData, double>();
            bool summary = false;
            int posts = 0;
            // Throws if the first line carries no date.
            res.DatePlayed = ReadDate(lines[0], @"\d{4}/\d{2}/\d{2} \d{1,2}:\d{2}:\d{2}", "yyyy/MM/dd H:mm:ss");
            while (strokes.MoveNext())
            {
                var line = strokes.CurrentStroke;
                var reader = strokes.Current;
                if (line.StartsWith("Game ID:", StringComparison.Ordinal))
                {
                    // The "Game ID:" line holds, in order: the number, SB, BB, the table name up
                    // to the last " (", the game type inside that bracket, and the table size
                    // after ")".
                    res.GameNumber = reader.SkipAfter(":").ReadLong();
                    res.SBAmount = reader.ReadDouble();
                    res.BBAmount = reader.Skip(1).ReadDouble();
                    var gameStart = line.LastIndexOf(" (", StringComparison.Ordinal);
                    res.TableName = reader.Skip(1).ReadUntil(gameStart);
                    res.IsOmaha = line.Substring(gameStart).Contains("Omaha");
                    res.TableSize = reader.SkipAfter(")").ReadInt();
                    var convertedFrom = PlanetConverterHelper.ReadRoomConvertedFrom(res.TableName);
                    res.Room = convertedFrom ?? Rooms.WinningPokerNetwork;
                    // When the name marks a room, the part up to the first '_' is dropped.
                    if (convertedFrom != null)
                        res.TableName = res.TableName.Substring(res.TableName.IndexOf('_') + 1);
                }
                else if (line.StartsWith("Seat ", StringComparison.Ordinal))
                {
                    if (line.EndsWith("is the button", StringComparison.Ordinal))
                        res.DealerSeatNmb = reader.Skip(5).ReadInt();
                    else
                    {
                        res.PlayersParseData.Add(new PlayerSeatReader().ReadPlayerOnSeat(reader, true));
                        strokes.SetPlayers(res.PlayersParseData);
                    }
                }
                else if (line.StartsWith("***", StringComparison.Ordinal))
                {
                    // Any "***" line without FLOP or TURN is taken as the river.
                    var street = line.Contains("FLOP") ? Streets.Flop : line.Contains("TURN") ? Streets.Turn : Streets.River;
                    NewStreet(res, street, line.Substring(line.LastIndexOf('[')), bets);
                }
                else if (line.StartsWith("------ Summary", StringComparison.Ordinal))
                    summary = true;
                else if (line.StartsWith("Player ", StringComparison.Ordinal) || line.StartsWith("*Player ", StringComparison.Ordinal))
                {
                    // Skips "*Player " (8 characters) or "Player " (7 characters).
                    reader.Skip(line[0] == '*' ? 8 : 7);
                    var p = strokes.ReadPlayer();
                    if (p == null)
                        continue;
                    var playerReader = new PlayerStrokeReader(p, reader);
                    var rest = reader.Rest;
                    // In the summary, a leading '*' marks the hero, and pots won are read after
                    // "Collects:".
                    if (summary)
                    {
                        if (line[0] == '*')
                            p.IsHero = true;
                        if (rest.StartsWith(" shows: [", StringComparison.Ordinal))
                            p.PocketCards = ReadBracket(rest);
                        playerReader.ReadPotWonAtSdAfter("Collects:");
                    }
                    else if (rest.StartsWith(" received card: [", StringComparison.Ordinal))
                    {
                        p.IsHero = true;
                        // Appended because hero cards may come on separate lines.
                        p.PocketCards += ReadBracket(rest);
                    }
                    else if (rest.StartsWith(" has small blind", StringComparison.Ordinal))
                        Post(res, p, bets, ref posts, playerReader.MoveAfter("blind"), x => x.ReadSBAmount(), false);
                    else if (rest.StartsWith(" has big blind", StringComparison.Ordinal))
                        Post(res, p, bets, ref posts, playerReader.MoveAfter("blind"), x => x.ReadBBAmount(), false);
                    else if (rest.StartsWith(" straddle", StringComparison.Ordinal))
                        Straddle(res, p, bets, playerReader.MoveAfter("straddle").Reader.ReadDouble());
                    else if (rest.StartsWith(" ante", StringComparison.Ordinal))
                    {
                        playerReader.MoveAfter("ante").ReadAnte();
                        p.PostedAnte = true;
                    }
                    else
                        AddIncrementAction(res, p, reader.Skip(1).ReadUntil(" "), reader, bets);
                }
            }
            return res;
        }

        #endregion

        #region Pacific

        private static HandParseResult ParsePacific(List<string> lines)
        {
            var strokes = new PacificStrokesReader(lines);
            var res = strokes.HandParseResult;
            var bets = new Dictionary<PlayerParsedData, double>();
            bool summary = false;
            int posts = 0;
            res.Room = Rooms.Pacific;
            while (strokes.MoveNext())
            {
                var line = strokes.CurrentStroke;
                var reader = strokes.Current;
                if (line.StartsWith("#Game No", StringComparison.Ordinal))
                    res.GameNumber = reader.SkipAfter(":").ReadLong();
                else if (line.StartsWith("*****", StringComparison.Ordinal))
                    continue;
                else if (line.Contains(" Blinds ") && line.Contains("***"))
                {
                    res.SBAmount = reader.ReadDouble();
                    res.BBAmount = reader.Skip(1).ReadDouble();
                    ReadGame(res, line);
                    res.Currency = ReadCurrency(line);
                    // Pacific dates are day first.
                    res.DatePlayed = ReadDate(line, @"\d{2} \d{2} \d{4} \d{1,2}:\d{2}:\d{2}", "dd MM yyyy H:mm:ss");
                }
                else if (line.StartsWith("Table ", StringComparison.Ordinal))
                {
                    var max = Regex.Match(line, @" (\d+) Max");
                    // The table name is the text after "Table " up to " N Max", or the whole rest
                    // of the line. Without "Max" the size stays null.
                    res.TableName = line.Substring(6, max.Success ? max.Index - 6 : line.Length - 6).Trim();
                    res.TableSize = max.Success ? int.Parse(max.Groups[1].Value) : (int?)null;
                }
                else if (line.StartsWith("Seat ", StringComparison.Ordinal))
                {
                    if (line.EndsWith("is the button", StringComparison.Ordinal))
                        res.DealerSeatNmb = reader.Skip(5).ReadInt();
                    else
                    {
                        res.PlayersParseData.Add(new PlayerSeatReader().ReadPlayerOnSeat(reader, true));
                        strokes.SetPlayers(res.PlayersParseData);
                    }
                }
                else if (line.StartsWith("** Summary", StringComparison.Ordinal))
                    summary = true;
                else if (line.StartsWith("** Dealing ", StringComparison.Ordinal))
                {
                    // "** Dealing" lines that name no flop, turn or river start no street.
                    var street = line.Contains("flop") ? Streets.Flop : line.Contains("turn") ? Streets.Turn : line.Contains("river") ? Streets.River : (Streets?)null;
                    if (street != null)
                        NewStreet(res, street.Value, line.Substring(line.IndexOf('[')), bets);
                }
                else if (line.StartsWith("Dealt to ", StringComparison.Ordinal))
                {
                    reader.Skip(9);
                    var p = strokes.ReadPlayer();
                    if (p != null)
                    {
                        p.IsHero = true;
                        p.PocketCards = ReadBracket(line);
                    }
                }
                else if (!line.StartsWith("Total number", StringComparison.Ordinal))
                {
                    var p = strokes.ReadPlayer();
                    if (p == null)
                        continue;
                    var playerReader = new PlayerStrokeReader(p, strokes.Current);
                    var rest = strokes.Current.Rest;
                    // Collected and shown or mucked cards are read in every section. Other summary
                    // lines are skipped.
                    if (rest.StartsWith(" collected", StringComparison.Ordinal))
                        playerReader.ReadPotWonAtSdAfter("collected");
                    else if (rest.StartsWith(" shows [", StringComparison.Ordinal) || rest.StartsWith(" mucks [", StringComparison.Ordinal))
                        p.PocketCards = ReadBracket(rest);
                    else if (summary)
                        continue;
                    else if (rest.StartsWith(" posts small blind", StringComparison.Ordinal))
                        Post(res, p, bets, ref posts, playerReader.MoveAfter("blind"), x => x.ReadSBAmount(), false);
                    else if (rest.StartsWith(" posts big blind", StringComparison.Ordinal))
                        Post(res, p, bets, ref posts, playerReader.MoveAfter("blind"), x => x.ReadBBAmount(), false);
                    else if (rest.StartsWith(" posts ante", StringComparison.Ordinal))
                    {
                        playerReader.MoveAfter("ante").ReadAnte();
                        p.PostedAnte = true;
                    }
                    else
                        AddIncrementAction(res, p, strokes.Current.Skip(1).ReadUntil(" "), strokes.Current, bets);
                }
            }
            return res;
        }

        #endregion

        #region Helpers

        private static void ReadGame(HandParseResult res, string header)
        {
            res.IsOmaha = header.Contains("Omaha");
            res.IsPotLimit = header.Contains("Pot Limit");
            // Limit means neither "Pot Limit" nor "No Limit", with "Limit" or "Fix" present. For
            // example, "Pot Limit Omaha" gives false.
            res.IsLimit = !res.IsPotLimit && !header.Contains("No Limit") && (header.Contains("Limit") || header.Contains("Fix"));
            // The spaces keep words that merely contain "Cap" from matching.
            res.IsCap = header.Contains(" Cap ");
        }

        private static Currencies ReadCurrency(string header) =>
            header.Contains("EUR") || header.Contains("€") ? Currencies.Euro : header.Contains("GBP") || header.Contains("£") ? Currencies.Pound : Currencies.Dollar;

        private static DateTime ReadDate(string line, string pattern, string format)
        {
            var match = Regex.Match(line, pattern);
            // The "H" format reads one- or two-digit hours, matching \d{1,2}.
            return match.Success ? DateTime.ParseExact(match.Value, format, CultureInfo.InvariantCulture) : throw new HandProcessingException("No date in " + line);
        }

        /// <summary>
        /// The cards in the first brackets of the text, without spaces and commas.
        /// </summary>
        private static string ReadBracket(string text)
        {
            var start = text.IndexOf('[') + 1;
            // Spaces and commas are removed, so "[Ah, Kd]" and "[Ah Kd]" both give "AhKd".
            return text.Substring(start, text.IndexOf(']', start) - start).Replace(" ", "").Replace(",", "");
        }

        private static void NewStreet(HandParseResult res, Streets street, string cards, Dictionary<PlayerParsedData, double> bets)
        {
            // Bets are street totals, so they restart on every new street.
            bets.Clear();
            var reader = new StringReader(cards);
            var list = new List<Card>();
            for (var card = reader.ReadCard(); card != null; card = reader.ReadCard())
                list.Add(card);
            if (street != Streets.Flop)
                list = list.Skip(list.Count - 1).ToList();
            res.StreetDatas.Add(new StreetData { Street = street, StreetBoardCards = list, BoardStreetCard = street == Streets.Flop ? null : list.Last() });
        }

        private static void Post(HandParseResult res, PlayerParsedData p, Dictionary<PlayerParsedData, double> bets, ref int posts, PlayerStrokeReader reader, Action<PlayerStrokeReader> read, bool smallAndBig)
        {
            // BlindPostOrder is 1-based and counts every post in the order it appears.
            p.BlindPostOrder = ++posts;
            if (smallAndBig)
            {
                var bb = res.BBAmount;
                var total = reader.Reader.ReadDouble();
                p.PostedBigBlind = true;
                // For example, with BB 2 and a posted total of 3, dead is 1 and the bet is 2.
                // Without a known BB the whole total is the bet and dead is 0.
                p.PostedDead = total - (bb ?? total);
                bets[p] = bb ?? total;
                return;
            }
            read(reader);
            // The bet is taken from the header blinds, not from the posted amount. Which blind
            // applies depends on PostedBigBlind after read.
            bets[p] = p.PostedBigBlind == true ? res.BBAmount.Value : res.SBAmount.Value;
        }

        private static void Straddle(HandParseResult res, PlayerParsedData p, Dictionary<PlayerParsedData, double> bets, double amount)
        {
            // A later straddle overwrites res.Straddle.
            res.Straddle = amount;
            p.PostedStraddle = true;
            bets[p] = amount;
        }

        private static ActionTypes? ToActionType(string verb)
        {
            switch (verb)
            {
                case "folds": return ActionTypes.Fold;
                case "checks": return ActionTypes.Check;
                case "calls": return ActionTypes.Call;
                case "bets": return ActionTypes.Bet;
                case "raises": return ActionTypes.Raise;
            }
            return null;
        }

        /// <summary>
        /// An action line whose amount is what the action adds; a raise is turned to the street
        /// total raised to.
        /// </summary>
        private static void AddIncrementAction(HandParseResult res, PlayerParsedData p, string verb, StringReader reader, Dictionary<PlayerParsedData, double> bets)
        {
            var type = ToActionType(verb);
            if (type == null)
                return;
            // Fold and check read no amount.
            var amount = type == ActionTypes.Fold || type == ActionTypes.Check ? 0 : reader.ReadDouble();
            if (type == ActionTypes.Raise)
                amount += bets.TryGetValue(p, out var bet) ? bet : 0;
            AddAction(res, p, type.Value, amount, reader.Stroke.Contains("all-in"), bets);
        }

        private static void AddAction(HandParseResult res, PlayerParsedData p, ActionTypes type, double amount, bool isAllin, Dictionary<PlayerParsedData, double> bets)
        {
            bets.TryGetValue(p, out var bet);
            // This keeps each player's street total. A raise replaces it with the amount raised
            // to, a call or bet adds to it, and a fold or check leaves it unchanged.
            bets[p] = type == ActionTypes.Raise ? amount : bet + (type == ActionTypes.Call || type == ActionTypes.Bet ? amount : 0);
            // The action goes to the last street added, stamped with that street.
            res.StreetDatas.Last().Actions.Add(new ActionInHand { Type = type, Amount = amount, Nickname = p.Nickname, Street = res.StreetDatas.Last().Street, IsAllin = isAllin });
        }

        #endregion
    }
}
