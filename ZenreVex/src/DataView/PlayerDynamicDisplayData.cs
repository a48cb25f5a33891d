using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// What a player has done so far in the hand being played, for the display options that
    /// decide on in-hand actions; two are equal when all their values are.
    /// </summary>
    public class PlayerDynamicDisplayData
    {
        public NicknameRoom Player;
        public bool IsFolded;
        public bool IsHeroFolded;
        /// <summary>
        /// Ids of the display filters his actions hit.
        /// </summary>
        public HashSet<int> HitedDisplayFiltersIds;
        public bool OpenRaisedPreflop;
        public bool CalledOpenRaisePreflop;
        public bool Did3betPreflop;
        public bool Called3betPreflop;
        public bool IsHeadsUpOnFlop;
        public Streets CurrentStreet;
        public int PlayersLeftCount;
        /// <summary>
        /// His effective stack at his first action; null before he acts.
        /// </summary>
        public double? EffStackOnFirstActionInBB;
        public double? EffStackOnFirstActionInM;
        /// <summary>
        /// His effective stack against the players who put money in voluntarily before his first
        /// action; null when none did or he hasn't acted.
        /// </summary>
        public double? EffStackOnFirstActionAmongVpipedInBB;
        public double? EffStackOnFirstActionAmongVpipedInM;

        public PlayerDynamicDisplayData(PlayerInHand player, IEnumerable<Filter> displayFilters)
        {
            var hand = player.Hand;
            Player = player.Nickname.ToNicknameRoom(hand.Room);
            IsFolded = player.IsFolded;
            IsHeroFolded = hand.HeroPlayer?.IsFolded == true;
            HitedDisplayFiltersIds = new HashSet<int>(displayFilters?.Where(x => x.Check(hand, player, out _).Case).Select(x => x.Id) ?? Enumerable.Empty<int>());
            // The latest street that has data, or Preflop when there is none.
            CurrentStreet = hand.StreetDatas.Select(x => x.Street).DefaultIfEmpty(Streets.Preflop).Max();
            PlayersLeftCount = hand.PlayersLeftCount;
            // True only when exactly two players reach the flop and this player is one of them.
            IsHeadsUpOnFlop = hand.GetPlayersOnStreet(Streets.Flop) is List<PlayerInHand> onFlop && onFlop.Count == 2 && onFlop.Contains(player);

            var preflop = hand.StreetDatas.FirstOrDefault(x => x.Street == Streets.Preflop)?.Actions ?? new List<ActionInHand>();
            for (int i = 0; i < preflop.Count; i++)
            {
                if (preflop[i].Player != player)
                    continue;
                // Counts raises by anyone before this action. The flags are OR'ed over all his
                // preflop actions. For example, raising first and later calling after a reraise
                // sets both OpenRaisedPreflop and Called3betPreflop.
                var raisesBefore = preflop.Take(i).Count(x => x.Type == ActionTypes.Raise);
                OpenRaisedPreflop |= raisesBefore == 0 && preflop[i].Type == ActionTypes.Raise;
                CalledOpenRaisePreflop |= raisesBefore == 1 && preflop[i].Type == ActionTypes.Call;
                Did3betPreflop |= raisesBefore == 1 && preflop[i].Type == ActionTypes.Raise;
                Called3betPreflop |= raisesBefore == 2 && preflop[i].Type == ActionTypes.Call;
            }

            var all = hand.GetAllActions();
            var first = all.FirstOrDefault(x => x.Player == player);
            // A player who hasn't acted keeps all the effective stack values null.
            if (first == null)
                return;
            EffStackOnFirstActionInBB = first.EffStacksizeInBB;
            EffStackOnFirstActionInM = first.EffStacksizeInM;
            // Other players who put money in before his first action, each counted once.
            var vpiped = all.Take(all.IndexOf(first)).Where(x => x.Player != player && x.AmountInvested > 0).Select(x => x.Player).Distinct().ToList();
            if (vpiped.Count == 0)
                return;
            // He can only be covered up to the biggest of their stacks. For example, with his 5000
            // against 2000 and 8000, eff is min(5000, 8000) = 5000, which is 50 BB at a 100 big
            // blind.
            var eff = Math.Min(player.InitialStacksize, vpiped.Max(x => x.InitialStacksize));
            EffStackOnFirstActionAmongVpipedInBB = eff / hand.BBAmount;
            EffStackOnFirstActionAmongVpipedInM = eff / hand.M;
        }

        public override bool Equals(object obj) =>
            obj is PlayerDynamicDisplayData x && Player.Equals(x.Player) && IsFolded == x.IsFolded && IsHeroFolded == x.IsHeroFolded && HitedDisplayFiltersIds.SetEquals(x.HitedDisplayFiltersIds)
            && OpenRaisedPreflop == x.OpenRaisedPreflop && CalledOpenRaisePreflop == x.CalledOpenRaisePreflop && Did3betPreflop == x.Did3betPreflop && Called3betPreflop == x.Called3betPreflop
            && IsHeadsUpOnFlop == x.IsHeadsUpOnFlop && CurrentStreet == x.CurrentStreet && PlayersLeftCount == x.PlayersLeftCount
            && EffStackOnFirstActionInBB == x.EffStackOnFirstActionInBB && EffStackOnFirstActionAmongVpipedInBB == x.EffStackOnFirstActionAmongVpipedInBB;

        /// <summary>
        /// Equal objects have equal Player values, so hashing on Player alone stays consistent with
        /// Equals.
        /// </summary>
        public override int GetHashCode() => Player.GetHashCode();

        public override string ToString() =>
            $"{Player.Nickname}: {CurrentStreet}{(IsFolded ? ", folded" : null)}{(OpenRaisedPreflop ? ", open raised" : null)}{(CalledOpenRaisePreflop ? ", called open raise" : null)}{(Did3betPreflop ? ", 3bet" : null)}{(Called3betPreflop ? ", called 3bet" : null)}, filters {string.Join(" ", HitedDisplayFiltersIds)}";
    }
}
