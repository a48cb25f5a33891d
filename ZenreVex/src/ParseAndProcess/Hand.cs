using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Common;
using JalriVo;
using ZenreVex.Database;
using ZenreVex.Hud;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess.Parsers;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// A played hand: table and game, players with their seats, the actions per street and, once
    /// processed, positions, pot, winners and the figures of each action.
    /// </summary>
    public class Hand
    {
        public long GameNumber;
        public Rooms Room;
        public DateTime DatePlayed { get; set; }
        public string TableName;
        public int TableSize;
        public IntPtr TableHwnd;
        public int IdInDatabase;
        public double BBAmount;
        public double SBAmount;
        public double Ante;
        public double Straddle;
        public Currencies Currency;
        public bool IsTourney => TournamentInfo != null;
        public bool IsCap;
        public bool IsLimit;
        public bool IsPotLimit;
        public bool IsOmaha;
        public bool IsZoom;
        /// <summary>
        /// Built from live captured actions rather than a hand-history file.
        /// </summary>
        public bool IsLive;
        public TournamentInfo TournamentInfo;
        public GameTypeOption GameTypeOption;
        public Board Board;
        public List<PlayerInHand> Players = new List<PlayerInHand>();
        public List<StreetData> StreetDatas = new List<StreetData>();
        /// <summary>
        /// The hero's nickname as the hand's source gives it.
        /// </summary>
        public string Heroname;
        /// <summary>
        /// The hand-history text the hand was parsed from.
        /// </summary>
        public StringBuilder HH;
        /// <summary>
        /// The side-software messages the hand was built from; null for other hands.
        /// </summary>
        public DynamicMessagesSequence DynamicMessage;
        public string TableTitle;
        public bool IsAnonimousTable;
        /// <summary>
        /// A live hand whose start is not yet confirmed by its summary.
        /// </summary>
        public bool IsLiveUnverified;

        public string HHString => HH?.ToString();
        private bool _isDynamic;
        /// <summary>
        /// A hand with side-software messages is dynamic whatever was set.
        /// </summary>
        public bool IsDynamic { get => _isDynamic || DynamicMessage != null; set => _isDynamic = value; }
        public PlayerInHand HeroPlayer => FindPlayer(Heroname);
        public bool HasHero => HeroPlayer != null;
        public PlayerInHand HeroPlayerSitOuted => HeroPlayer?.IsSittingOut == true ? HeroPlayer : null;
        public PlayerInHand PlayerOnStraddle => Players.FirstOrDefault(x => x.PostedStraddle);
        /// <summary>
        /// At least two players must reach showdown.
        /// </summary>
        public bool HasShowDown => Players.Count(x => x.WentToSd) > 1;
        public int ActivePlayersCount => Players.Count(x => !x.IsSittingOut);
        /// <summary>
        /// Seated players who haven't folded.
        /// </summary>
        public int PlayersLeftCount => Players.Count(x => !x.IsSittingOut && !x.IsFolded);
        /// <summary>
        /// The chips of all seated players at the start of the hand.
        /// </summary>
        public double Chipsum => Players.Where(x => !x.IsSittingOut).Sum(x => x.InitialStacksize);
        public int EstimatedActivePlayersCountInNextHand => Players.Count(x => !x.IsSittingOut && x.EstimatedInitialStackInNextHand > 0);
        public bool IsInInitialState => StreetDatas.All(x => x.Actions.Count == 0);
        public ActionInHand LastAction => GetAllActions().LastOrDefault();
        public PlayerInHand FirstPlayerToAct => GetActingOrder(Streets.Preflop).FirstOrDefault();

        public bool HasStraddle => Players.Any(x => x.PostedStraddle);
        public bool SomebodyPostedBbOutOfQueue => Players.Any(x => x.PostedBigBlindOutOfQueue);
        public PlayerInHand HeroPlayerByConfig => Players.FirstOrDefault(x => x.IsHero);
        /// <summary>
        /// Blinds, straddle and antes of one round: the cost M divides by.
        /// </summary>
        public double M => SBAmount + BBAmount + Straddle + Ante * Players.Count;
        /// <summary>
        /// Position of the first preflop raiser; set by Process.
        /// </summary>
        public Positions? PositionOfFirstRaiser;
        /// <summary>
        /// All chips put in the pot, uncalled bets returned; set by Process.
        /// </summary>
        public double FinalPotSize;

        public PlayerInHand GetPlayer(int seatNmb) => Players.FirstOrDefault(x => x.SeatNmb == seatNmb);

        public bool ContainsPlayer(string nickname) => Players.Any(x => x.Nickname == nickname);

        public PlayerInHand FindPlayer(string nickname) => nickname == null ? null : Players.FirstOrDefault(x => x.Nickname == nickname);

        public List<ActionInHand> GetAllActions() => StreetDatas.OrderBy(x => x.Street).SelectMany(x => x.Actions).ToList();

        public bool IsLastActionHerosFold() => LastAction is ActionInHand last && last.Type == ActionTypes.Fold && last.Player != null && last.Player == HeroPlayer;

        /// <summary>
        /// Looks up the table window through the registered IFindTable when it isn't known yet.
        /// </summary>
        public Hand InitTableHwnd()
        {
            if (TableHwnd == IntPtr.Zero)
                TableHwnd = Workflow.Get<IFindTable>()?.FindTable(this) ?? IntPtr.Zero;
            return this;
        }

        /// <summary>
        /// Seated players in the order they act on the street: preflop from the highest position
        /// down with the straddler last, postflop from the small blind on with the button last
        /// (heads-up the big blind first).
        /// </summary>
        public List<PlayerInHand> GetActingOrder(Streets street)
        {
            var seated = Players.Where(x => !x.IsSittingOut).ToList();
            if (street == Streets.Preflop)
                return seated.OrderByDescending(x => x.Position == Positions.Straddle ? -1 : (int)x.Position).ToList();
            // Postflop keys. Heads-up, the lower position value acts first, so the big blind
            // leads. Otherwise SB is 0, BB 1, straddle 2, then 3 + 2048 minus the position value,
            // so bigger values act earlier. With values up to 512 the key stays above 2: CO (8)
            // gives 2043 and BTN (4) gives 2047, so the button acts last.
            return seated.OrderBy(x => seated.Count == 2 ? (int)x.Position : x.Position == Positions.SB ? 0 : x.Position == Positions.BB ? 1 : x.Position == Positions.Straddle ? 2 : 3 + (1 << 11) - (int)x.Position).ToList();
        }

        /// <summary>
        /// Players still in the hand when the street starts; null when the hand didn't reach it.
        /// </summary>
        public List<PlayerInHand> GetPlayersOnStreet(Streets street) => StreetDatas.FirstOrDefault(x => x.Street == street)?.Players;

        /// <summary>
        /// Parses a PokerStars, WPN or Pacific (888) hand history and processes it. Returns null for
        /// text it can't read, or throws HandProcessingException when throwException is set.
        /// </summary>
        /// <param name="gameTypeOptions">The hand gets the first option whose game type it hits.</param>
        /// <param name="room">The room, when the text doesn't tell it.</param>
        public static Hand FromHandHistory(string hh, IRegHelper regHelper, IEnumerable<GameTypeOption> gameTypeOptions, Rooms? room, bool throwException, bool isLive = false)
        {
            try
            {
                var parsed = HandHistoryParser.Parse(hh);
                // The given room is used only when the parser can't tell it.
                if (room != null && parsed.Room == Rooms.Unrecognized)
                    parsed.Room = room.Value;
                var hand = FromParseResult(parsed);
                hand.HH = new StringBuilder(hh);
                hand.IsLive = isLive;
                // Set before Process, since the regular lookup uses it.
                hand.GameTypeOption = gameTypeOptions?.FirstOrDefault(x => x.GameType.Hits(hand));
                hand.Process(regHelper);
                return hand;
            }
            catch (Exception ex)
            {
                if (throwException)
                    throw ex as HandProcessingException ?? new HandProcessingException("Can't parse hand history", ex);
                return null;
            }
        }

        public static Hand FromHandHistory(StringBuilder hh, IRegHelper regHelper, IEnumerable<GameTypeOption> gameTypeOptions, Rooms? room, bool throwException, bool isLive = false) =>
            FromHandHistory(hh.ToString(), regHelper, gameTypeOptions, room, throwException, isLive);

        public static Hand FromParseResult(HandParseResult parsed)
        {
            var hand = new Hand
            {
                GameNumber = parsed.GameNumber,
                Room = parsed.Room,
                DatePlayed = parsed.DatePlayed,
                TableName = parsed.TableName,
                TableSize = parsed.TableSize ?? Math.Max(parsed.PlayersParseData.Count, parsed.PlayersParseData.Max(x => x.SeatNmb)),
                BBAmount = parsed.BBAmount ?? throw new HandProcessingException("No big blind amount"),
                SBAmount = parsed.SBAmount ?? 0,
                Ante = parsed.Ante ?? 0,
                Straddle = parsed.Straddle ?? 0,
                Currency = parsed.Currency,
                IsOmaha = parsed.IsOmaha,
                IsLimit = parsed.IsLimit,
                IsPotLimit = parsed.IsPotLimit,
                IsZoom = parsed.IsZoom,
                IsCap = parsed.IsCap,
                TournamentInfo = parsed.TournamentInfo,
                StreetDatas = parsed.StreetDatas,
                Board = string.IsNullOrEmpty(parsed.Board) ? null : new Board(parsed.Board)
            };
            // The first to post each blind, by BlindPostOrder, posted it in turn. Any other poster
            // of that blind posted out of queue.
            var sbPoster = parsed.PlayersParseData.Where(x => x.PostedSmallBlind == true).OrderBy(x => x.BlindPostOrder).FirstOrDefault();
            var bbPoster = parsed.PlayersParseData.Where(x => x.PostedBigBlind == true).OrderBy(x => x.BlindPostOrder).FirstOrDefault();
            foreach (var p in parsed.PlayersParseData.OrderBy(x => x.SeatNmb))
            {
                hand.Players.Add(new PlayerInHand(hand)
                {
                    SeatNmb = p.SeatNmb,
                    Nickname = p.Nickname,
                    InitialStacksize = p.Stacksize,
                    IsDealer = p.SeatNmb == parsed.DealerSeatNmb,
                    IsHero = p.IsHero,
                    PocketCards = string.IsNullOrEmpty(p.PocketCards) ? null : new PocketCards(p.PocketCards),
                    PostedSmallBlindFirst = p == sbPoster,
                    PostedBigBlindFirst = p == bbPoster,
                    PostedSmallBlindOutOfQueue = p.PostedSmallBlind == true && p != sbPoster,
                    PostedBigBlindOutOfQueue = p.PostedBigBlind == true && p != bbPoster,
                    PostedStraddle = p.PostedStraddle,
                    PostedAnte = p.PostedAnte,
                    PostedDead = p.PostedDead,
                    Collected = p.PotWonAtSd
                });
            }
            hand.Heroname = hand.HeroPlayerByConfig?.Nickname;
            return hand;
        }

        public static Hand FromStartHandLive(StartHandLive start)
        {
            var hand = new Hand
            {
                GameNumber = start.GameNumber,
                Room = start.RoomAbbreviation != null && RoomsHelper.IsRoomAbbreviation(start.RoomAbbreviation) ? RoomsHelper.RoomFromAbbreviation(start.RoomAbbreviation) : Rooms.Unrecognized,
                DatePlayed = start.Date,
                TableName = start.TableName,
                TableSize = start.TableSize,
                BBAmount = start.BBAmount,
                SBAmount = start.SBAmount,
                Ante = start.Ante,
                Straddle = start.Straddle,
                IsOmaha = start.IsOmaha,
                IsLive = true
            };
            foreach (var seat in start.Seats.OrderBy(x => x.SeatNmb))
            {
                hand.Players.Add(new PlayerInHand(hand)
                {
                    SeatNmb = seat.SeatNmb,
                    Nickname = seat.Nickname,
                    InitialStacksize = seat.Stacksize,
                    IsDealer = seat.IsDealer,
                    IsHero = seat.IsHero,
                    PocketCards = string.IsNullOrEmpty(seat.PocketCards) ? null : new PocketCards(seat.PocketCards),
                    PostedSmallBlindFirst = seat.PostedSmallBlind,
                    PostedBigBlindFirst = seat.PostedBigBlind,
                    PostedStraddle = seat.PostedStraddle,
                    PostedAnte = start.Ante > 0
                });
            }
            hand.Heroname = hand.HeroPlayerByConfig?.Nickname;
            return hand;
        }

        /// <summary>
        /// Computes positions, the figures of every action, uncalled bets, the pot, money won and
        /// rake, showdown, action rows, position on the flop and regulars (a null regHelper makes
        /// everyone fish).
        /// </summary>
        public void Process(IRegHelper regHelper)
        {
            if (Players.Count < 2)
                throw new HandProcessingException("Less than two players");
            SetPositions();
            foreach (var p in Players)
            {
                p.Invested = 0;
                p.IsFolded = p.IsInPositionFlop = p.IsOutOfPositionFlop = false;
                p.AlmostAllinStreet = null;
                p.WinAllInChance = null;
                // A missing helper leaves everyone a non-regular.
                p.IsReg = regHelper?.IsReg(p.Nickname, Room, GameTypeOption) ?? false;
            }

            var stack = Players.ToDictionary(x => x, x => x.InitialStacksize);
            var bet = Players.ToDictionary(x => x, x => 0.0);
            double pot = 0;
            // Amounts are capped at the stack, so an all-in never takes it below zero, and a
            // negative amount returns chips. Antes and dead money go in with live false, so they
            // don't count toward the bet to call.
            void Put(PlayerInHand p, double amount, bool live)
            {
                amount = Math.Min(amount, stack[p]);
                stack[p] = Round(stack[p] - amount);
                p.Invested = Round(p.Invested + amount);
                pot = Round(pot + amount);
                if (live)
                    bet[p] = Round(bet[p] + amount);
            }
            foreach (var p in Players)
            {
                if (p.PostedAnte)
                    Put(p, Ante, false);
                Put(p, p.PostedDead, false);
                Put(p, p.PostedStraddle ? Straddle : p.PostedBigBlindFirst || p.PostedBigBlindOutOfQueue ? BBAmount : p.PostedSmallBlindFirst || p.PostedSmallBlindOutOfQueue ? SBAmount : 0, true);
            }

            PositionOfFirstRaiser = null;
            foreach (var street in StreetDatas.OrderBy(x => x.Street))
            {
                // Preflop keeps the blinds and straddle as bets, so the first bet to call is the
                // largest of them. Later streets start from zero.
                if (street.Street != Streets.Preflop)
                    foreach (var p in Players)
                        bet[p] = 0;
                // Snapshot of who is still in before this street's actions.
                street.Players = Players.Where(x => !x.IsFolded).ToList();
                // The raise size starts at one big blind, the least raise increment.
                double currentBet = bet.Values.Max(), raiseSize = BBAmount;
                ActionInHand previous = null;
                var order = GetActingOrder(street.Street);
                var acted = new HashSet<PlayerInHand>();
                foreach (var a in street.Actions)
                {
                    // Actions are matched to players by nickname; an unknown name stops
                    // processing.
                    var p = Players.FirstOrDefault(x => x.Nickname == a.Nickname) ?? throw new HandProcessingException($"Unknown player \"{a.Nickname}\"");
                    var others = Players.Where(x => x != p && !x.IsFolded).ToList();
                    a.Player = p;
                    a.Street = street.Street;
                    a.PreviousNonFoldAction = previous;
                    a.EffPotBeforeAction = pot;
                    a.AmountToCall = Round(Math.Min(currentBet - bet[p], stack[p]));
                    // The most any opponent still in could match, counted above what p has already
                    // bet. It is 0 minus that bet when nobody else is in.
                    var maxOther = others.Select(x => stack[x] + bet[x]).DefaultIfEmpty(0).Max() - bet[p];
                    a.EffStacksize = Math.Min(stack[p], maxOther);
                    // A raise needs chips beyond the call, and an opponent with chips left whose
                    // stack plus bet exceeds the current bet.
                    a.IsRaisePossible = stack[p] > a.AmountToCall && others.Any(x => stack[x] > 0 && stack[x] + bet[x] > currentBet);
                    a.PossibleBetAmountRange = new Range(Math.Min(BBAmount, stack[p]), stack[p]);
                    // The minimum raise goes to the current bet plus the last raise size; both
                    // ends are capped at the player's stack plus what he has in.
                    a.PossibleRaiseAmountRange = new Range(Math.Min(currentBet + raiseSize, stack[p] + bet[p]), stack[p] + bet[p]);

                    // A call or bet's Amount is what is added, while a raise's is the total it
                    // raises to, so the bet already in is taken off: 2 in and raising to 6 adds 4.
                    var add = a.Type == ActionTypes.Call || a.Type == ActionTypes.Bet ? a.Amount : a.Type == ActionTypes.Raise ? Round(a.Amount - bet[p]) : 0;
                    a.AmountInvested = Math.Min(add, stack[p]);
                    a.AmountEff = Math.Min(a.Amount, a.Type == ActionTypes.Raise ? maxOther + bet[p] : maxOther);
                    Put(p, add, true);
                    if (a.Type == ActionTypes.Raise || a.Type == ActionTypes.Bet)
                    {
                        // Must run before currentBet changes, since the raise size is measured
                        // over the old bet: 2 raised to 6 sets 4, so the next minimum raise is to
                        // 10.
                        raiseSize = Math.Max(raiseSize, bet[p] - currentBet);
                        currentBet = Math.Max(currentBet, bet[p]);
                    }
                    // Almost all in: money went in, and the player is all in or has less than a
                    // big blind left.
                    a.IsAlmostAllin = a.AmountInvested > 0 && (a.IsAllin || stack[p] < BBAmount);
                    if (a.IsAlmostAllin && p.AlmostAllinStreet == null)
                        p.AlmostAllinStreet = street.Street;
                    if (a.Type == ActionTypes.Fold)
                        p.IsFolded = true;
                    else
                        previous = a;
                    // Only the first preflop raise sets it.
                    if (a.Type == ActionTypes.Raise && PositionOfFirstRaiser == null && street.Street == Streets.Preflop)
                        PositionOfFirstRaiser = p.Position;
                    p.LastActionStreet = street.Street;
                    acted.Add(p);
                    a.NextPlayerToAct = GetNextPlayerToAct(order, p, x => !x.IsFolded && stack[x] > 0, x => acted.Contains(x) && bet[x] >= currentBet, street.Street);
                }

                // The part of the biggest bet nobody matched goes back to its owner.
                var top = bet.OrderByDescending(x => x.Value).First();
                // Biggest bet minus the next biggest, e.g. 10 against 4 returns 6. Put with a
                // negative amount gives it back, lowering pot, invested and bet.
                var uncalled = Round(top.Value - bet.Where(x => x.Key != top.Key).Select(x => x.Value).DefaultIfEmpty(0).Max());
                if (uncalled > 0)
                    Put(top.Key, -uncalled, true);
                street.Pot = pot;
            }

            FinalPotSize = pot;
            var inHand = Players.Where(x => !x.IsFolded).ToList();
            var collected = Players.Sum(x => x.Collected);
            // Rake is whatever the pot holds beyond what was collected, never negative. Each
            // winner pays a share by what he collected: pot 100 and collected 95 give a rake of 5.
            var rake = Math.Max(0, pot - collected);
            foreach (var p in Players)
            {
                // Only a hand still contested by two or more counts as a showdown.
                p.WentToSd = inHand.Count > 1 && !p.IsFolded;
                p.IsWinner = p.Collected > 0;
                p.AmountWonInHand = Round(p.Collected - p.Invested);
                p.RakePaid = collected > 0 ? rake * p.Collected / collected : 0;
                p.PreflopActionRow = ActionRowsHelper.ToPreflopActionRow(GetStamp(p, Streets.Preflop));
                p.FlopActionRow = ActionRowsHelper.ToPostflopActionRow(GetStamp(p, Streets.Flop));
                p.TurnActionRow = ActionRowsHelper.ToPostflopActionRow(GetStamp(p, Streets.Turn));
                p.RiverActionRow = ActionRowsHelper.ToPostflopActionRow(GetStamp(p, Streets.River));
                p.PreflopActionFacing = GetPreflopActionFacing(p);
            }
            SetAllInEvDiffs(inHand);

            var flop = StreetDatas.FirstOrDefault(x => x.Street == Streets.Flop);
            var flopActors = flop?.Actions.Select(x => x.Player).Distinct().ToList();
            if (flopActors?.Count > 1)
            {
                // The first player to act on the flop is out of position and the last is in
                // position; this needs two different actors.
                flopActors.First().IsOutOfPositionFlop = true;
                flopActors.Last().IsInPositionFlop = true;
            }
        }

        /// <summary>
        /// Assigns positions back from the big blind (BB, SB, BTN, CO, MP2...) in preflop acting
        /// order; a straddler, first to act, gets Straddle.
        /// </summary>
        private void SetPositions()
        {
            // With no dealer marked this is 0, and the circle starts at the lowest seat.
            var dealer = Players.FirstOrDefault(x => x.IsDealer)?.SeatNmb ?? 0;
            // Seats after the dealer come first; adding 1000 moves lower seats to the end, so the
            // circle starts left of the dealer.
            var circle = Players.Where(x => !x.IsSittingOut).OrderBy(x => x.SeatNmb > dealer ? x.SeatNmb : x.SeatNmb + 1000).ToList();
            var bb = circle.FindIndex(x => x.PostedBigBlindFirst);
            // Without a big-blind poster, heads-up the seat after the dealer is taken as the big
            // blind; otherwise the second seat after it.
            if (bb == -1)
                bb = circle.Count == 2 ? 0 : 1;
            // Rotated so the player after the big blind acts first and the big blind last.
            var order = circle.Skip(bb + 1).Concat(circle.Take(bb + 1)).ToList();
            // A straddle counts only with more than two seated. It is taken out so positions still
            // count back from the big blind.
            if (order[0].PostedStraddle && order.Count > 2)
            {
                order[0].Position = Positions.Straddle;
                order.RemoveAt(0);
            }
            for (int i = 0; i < order.Count; i++)
                order[order.Count - 1 - i].Position = (Positions)(1 << Math.Min(i, 9));
        }

        private static double Round(double amount) => Math.Round(amount, 4);

        /// <summary>
        /// The next player after p in the street's order who can act; when everyone who can act
        /// has acted and matched the bet, the first who can act on the next street; null when the
        /// betting is over.
        /// </summary>
        private PlayerInHand GetNextPlayerToAct(List<PlayerInHand> order, PlayerInHand p, Func<PlayerInHand, bool> canAct, Func<PlayerInHand, bool> isDone, Streets street)
        {
            var able = order.Where(canAct).ToList();
            // Betting is over once fewer than two players are left or nobody has chips to act.
            if (Players.Count(x => !x.IsFolded && !x.IsSittingOut) < 2 || able.Count == 0)
                return null;
            if (able.All(isDone))
                return street == Streets.River || able.Count < 2 ? null : GetActingOrder(Streets.Flop).FirstOrDefault(canAct);
            var index = order.IndexOf(p);
            return order.Skip(index + 1).Concat(order.Take(index + 1)).FirstOrDefault(x => canAct(x) && !isDone(x));
        }

        private string GetStamp(PlayerInHand p, Streets street) =>
            string.Concat(StreetDatas.Where(x => x.Street == street).SelectMany(x => x.Actions).Where(x => x.Player == p).Select(x => "?FXCBR"[(int)x.Type]));

        private PreflopActionFacing GetPreflopActionFacing(PlayerInHand p)
        {
            var actions = StreetDatas.FirstOrDefault(x => x.Street == Streets.Preflop)?.Actions;
            // Looks only at the player's first preflop action and what came before it.
            var index = actions?.FindIndex(x => x.Player == p) ?? -1;
            if (index == -1)
                return PreflopActionFacing.Other;
            var before = actions.Take(index).ToList();
            var raises = before.Count(x => x.Type == ActionTypes.Raise);
            if (raises == 0)
                return before.Any(x => x.Type == ActionTypes.Call) ? PreflopActionFacing.Limpers : PreflopActionFacing.Unopened;
            return raises == 1 ? PreflopActionFacing.Raise : raises == 2 ? PreflopActionFacing.ThreeBet : PreflopActionFacing.FourBetPlus;
        }

        /// <summary>
        /// When players with known cards are all in on the flop or turn, each one's share of the pot
        /// by equity over all run-outs, less what he won.
        /// </summary>
        private void SetAllInEvDiffs(List<PlayerInHand> inHand)
        {
            var board = Board?.Cards ?? new List<Card>();
            var lastAction = StreetDatas.SelectMany(x => x.Actions).LastOrDefault(x => x.AmountInvested > 0);
            // The EV needs everyone's cards known, a non-Omaha game, the last money put in on the
            // flop or turn, and at most one player left with chips behind.
            if (inHand.Count < 2 || IsOmaha || inHand.Any(x => !x.IsCardsKnown) || lastAction == null || lastAction.Street == Streets.River ||
                lastAction.Street == Streets.Preflop || inHand.Count(x => x.InitialStacksize - x.Invested > 0) > 1)
                return;
            // Board cards dealt up to the street of the last money; the rest of the board is
            // replaced by every possible run-out.
            var dealt = StreetDatas.Where(x => x.Street <= lastAction.Street).Sum(x => x.StreetBoardCards?.Count ?? 0);
            var known = board.Take(dealt).ToList();
            var used = new HashSet<Card>(known.Concat(inHand.SelectMany(x => x.PocketCards.ListCards)));
            var deck = Enumerable.Range(0, 52).Select(i => new Card("23456789TJQKA"[i / 4] + "dcsh"[i % 4].ToString())).Where(x => !used.Contains(x)).ToList();
            var equity = inHand.ToDictionary(x => x, x => 0.0);
            int runouts = 0;
            // Every set of remaining cards. Heads-up all in on the flop leaves 45 cards and 990
            // run-outs; on the turn, 44.
            foreach (var runout in Combinations(deck, 5 - known.Count))
            {
                var full = known.Concat(runout).ToList();
                var values = inHand.ToDictionary(x => x, x => HandRank(x.PocketCards.ListCards.Concat(full).ToList()));
                var best = values.Values.Max();
                var winners = values.Where(x => x.Value == best).Select(x => x.Key).ToList();
                foreach (var w in winners)
                    equity[w] += 1.0 / winners.Count;
                runouts++;
            }
            foreach (var p in inHand)
            {
                p.WinAllInChance = equity[p] / runouts;
                // The player's pot share by equity minus what he actually collected; positive
                // means he got less than his share.
                p.AllInEvDiff = Round(FinalPotSize * equity[p] / runouts - p.Collected);
            }
        }

        private static IEnumerable<List<Card>> Combinations(List<Card> cards, int count, int start = 0)
        {
            if (count == 0)
            {
                // Each finished list is new and grows by Insert, so every yielded combination is a
                // separate list in card order.
                yield return new List<Card>();
                yield break;
            }
            for (int i = start; i <= cards.Count - count; i++)
                foreach (var rest in Combinations(cards, count - 1, i + 1))
                {
                    rest.Insert(0, cards[i]);
                    yield return rest;
                }
        }

        /// <summary>
        /// Value of the best five of seven cards: category, then ranks, comparable as a number.
        /// </summary>
        internal static long HandRank(List<Card> cards)
        {
            var groups = cards.GroupBy(x => x.Rank).OrderByDescending(x => x.Count()).ThenByDescending(x => x.Key).ToList();
            var flushSuit = cards.GroupBy(x => x.Suit).FirstOrDefault(x => x.Count() >= 5);
            int StraightHigh(IEnumerable<int> ranks)
            {
                var set = new HashSet<int>(ranks);
                if (set.Contains(14))
                    set.Add(1);
                // Searched from the ace down so the best straight is found first; the wheel gives
                // 5.
                for (int high = 14; high >= 5; high--)
                    if (Enumerable.Range(high - 4, 5).All(set.Contains))
                        return high;
                return 0;
            }
            // A base-15 number: the category first, then five ranks padded with zeros, so any
            // higher category beats any lower. Value(4, [10]) = 4·15^5 + 10·15^4 = 3543750.
            long Value(int category, IEnumerable<int> ranks) => ranks.Concat(new int[5]).Take(5).Aggregate((long)category, (v, r) => v * 15 + r);

            if (flushSuit != null && StraightHigh(flushSuit.Select(x => x.Rank)) is int sf && sf > 0)
                return Value(8, new[] { sf });
            if (groups[0].Count() == 4)
                return Value(7, new[] { groups[0].Key, groups.Skip(1).Max(x => x.Key) });
            // Groups are sorted by size then rank, so groups[1] is the best pair or the second
            // trips.
            if (groups[0].Count() == 3 && groups[1].Count() >= 2)
                return Value(6, new[] { groups[0].Key, groups[1].Key });
            // Value keeps only the first five ranks, so with six or seven suited cards the top
            // five count.
            if (flushSuit != null)
                return Value(5, flushSuit.Select(x => x.Rank).OrderByDescending(x => x));
            if (StraightHigh(cards.Select(x => x.Rank)) is int s && s > 0)
                return Value(4, new[] { s });
            // Ranks come in group order, so the made part comes first and the kickers follow by
            // rank. Value cuts them to five.
            var kickers = groups.SelectMany(x => x.Select(c => c.Rank));
            var category = groups[0].Count() == 3 ? 3 : groups[0].Count() == 2 ? groups[1].Count() == 2 ? 2 : 1 : 0;
            // With three pairs, the kicker may come from the third pair.
            if (category == 2)
                kickers = new[] { groups[0].Key, groups[0].Key, groups[1].Key, groups[1].Key, groups.Skip(2).Max(x => x.Key) };
            return Value(category, kickers);
        }

        public override string ToString() => $"#{GameNumber} {Room} {TableName}";
    }

    public static class HandHistoryExtensions
    {
        /// <summary>
        /// The non-empty lines of a hand history.
        /// </summary>
        public static List<string> GetStrokes(this StringBuilder hh) => hh.ToString().Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).ToList();
    }

    /// <summary>
    /// A hand history that can't be parsed or processed.
    /// </summary>
    public class HandProcessingException : Exception
    {
        public HandProcessingException(string message, Exception inner = null) : base(message, inner)
        {
        }
    }
}
