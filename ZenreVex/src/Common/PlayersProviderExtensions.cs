using System.Linq;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Common
{
    public static class PlayersProviderExtensions
    {
        /// <summary>
        /// Returns the first tracked player who is in the hand's room and seated in the hand.
        /// </summary>
        public static string GetFirstPlayerNickname(this IPlayersProvider provider, Hand hand)
        {
            return provider.GetPlayers().FirstOrDefault(x => hand.Room == x.Room && hand.ContainsPlayer(x.Nickname)).Nickname;
        }
    }
}
