using System.Collections.Generic;

namespace ZenreVex.Common
{
    public class SinglePlayersProvider : IPlayersProvider
    {
        private readonly Poker.NicknameRoom _player;

        /// <summary>
        /// Always yields exactly one entry.
        /// </summary>
        public IEnumerable<Poker.NicknameRoom> GetPlayers()
        {
            yield return _player;
        }
    }
}
