namespace ZenreVex.Packages;

using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

/// <summary>
/// Предназначен для сортировки параметров в имени стата по приоритету. 1 - наивысший, 13 наименьший.
/// </summary>
public class StatParameterPriorityComparer : IComparer<string>
{
    #region Поля, константы, события

    /// <summary>
    /// Lower index means higher priority. A parameter missing from this list makes Compare throw.
    /// </summary>
    private static List<string> priority = new List<string> {"IP", "OOP", "HU", "Multipot", "vs Hero", "Deep Stacks", "In the middle", "3 players left", "2 players left", "3 players", "4+ players", "BSS", "MSS"};

    #endregion

    #region Методы

    /// <summary>
    /// Positions sort after everything, then sizings, then list order. When both are positions or
    /// both are sizings, they are ordered by ordinal string comparison.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public int Compare(string x, string y)
    {
        if (x == y)
        {
            return 0;
        }

        if (PackageNameHelper.IsPositionParameter(x))
        {
            return PackageNameHelper.IsPositionParameter(y) ? string.CompareOrdinal(x, y) : 1;
        }

        if (PackageNameHelper.IsPositionParameter(y))
        {
            return -1;
        }

        if (PackageNameHelper.IsBetSizingParameter(x))
        {
            return PackageNameHelper.IsBetSizingParameter(y) ? string.CompareOrdinal(x, y) : 1;
        }

        if (PackageNameHelper.IsBetSizingParameter(y))
        {
            return -1;
        }

        int xIndex = priority.IndexOf(x);
        int yIndex = priority.IndexOf(y);

        if (xIndex == -1)
        {
            throw new InvalidOperationException($"Undefined priority for parameter \"{x}\"");
        }

        if (yIndex == -1)
        {
            throw new InvalidOperationException($"Undefined priority for parameter \"{y}\"");
        }

        return xIndex.CompareTo(yIndex);
    }

    #endregion
}
