namespace CalsaLia
{
    using System.Threading;

    /// <summary>
    /// Keeps one running instance of the program per user session by holding a named mutex.
    /// </summary>
    public static class ApplicationInstanceHelper
    {
        private static Mutex _mutex;

        /// <summary>
        /// Waits up to <paramref name="timeoutMs"/> milliseconds for another instance to release the mutex; true if it did not.
        /// </summary>
        public static bool IsAnotherInstanceExisted(int timeoutMs)
        {
            _mutex = new Mutex(false, "CalsaLia.SingleInstance");

            try
            {
                return !_mutex.WaitOne(timeoutMs);
            }
            catch (AbandonedMutexException)
            {
                return false;
            }
        }
    }
}
