using System.Collections.Generic;
using ZenreVex.Poker;

namespace ZenreVex.Common
{
    public class MultiplePlayerProvider : IPlayersProvider
    {
        private readonly List<NicknameRoom> _players;

        public MultiplePlayerProvider(List<NicknameRoom> players)
        {
            // Keeps the caller's list, not a copy, so later changes to it show up here.
            _players = players;
        }

        public IEnumerable<NicknameRoom> GetPlayers() => _players;
    }
}
