namespace CalsaLia
{
    using System;

    /// <summary>
    /// Reports exceptions no thread of the application domain caught.
    /// </summary>
    public static class UnhandledExceptionMonitor
    {
        public static event Action<Exception> UnhandledException;

        static UnhandledExceptionMonitor()
        {
            AppDomain.CurrentDomain.UnhandledException += (s, e) =>
            {
                if (e.ExceptionObject is Exception ex)
                {
                    UnhandledException?.Invoke(ex);
                }
            };
        }
    }
}
