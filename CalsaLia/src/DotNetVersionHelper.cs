namespace CalsaLia
{
    using System;

    /// <summary>
    /// Tells which .NET runtime the program runs on.
    /// </summary>
    public static class DotNetVersionHelper
    {
        /// <summary>
        /// .NET Framework 4.6 and later report CLR version 4.0.30319.42000; later runtimes report higher versions.
        /// </summary>
        public static bool Is46RCOrHigher()
        {
            return Environment.Version >= new Version(4, 0, 30319, 42000);
        }
    }
}
