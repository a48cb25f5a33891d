using System.Threading;

namespace ZenreVex.Import
{
    /// <summary>
    /// Gives the count of hands stored but not yet built into statistics.
    /// </summary>
    public interface IUnbuiltHandsProvider
    {
    }

    /// <summary>
    /// Counts the hands built in this run.
    /// </summary>
    public class UnbuiltHandsProvider : IUnbuiltHandsProvider
    {
        private static int _builtHandsCount;

        public static void IncreamentBuiltHandsCount(int count)
        {
            Interlocked.Add(ref _builtHandsCount, count);
        }
    }
}
