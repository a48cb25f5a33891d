using System.Threading;

namespace Common
{
    public static class IdHelper
    {
        private static int _lastId;

        /// <summary>
        /// A number not handed out before in this process (thread-safe).
        /// </summary>
        public static int GenerateUniqueId()
        {
            return Interlocked.Increment(ref _lastId);
        }
    }
}
