// Stand-in for the hand-sharing web service that the hand plot's link button posts a hand history to.
// The service can't be had here: no link is made, so the button opens nothing.
using System.Threading.Tasks;

namespace Common.Helpers
{
    public static class HandPostService
    {
        /// <summary>
        /// The link of the posted hand history; null, since no service takes it.
        /// </summary>
        public static Task<string> Post(string handHistory)
        {
            return Task.FromResult<string>(null);
        }
    }
}
