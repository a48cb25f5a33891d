namespace ZenreVex.Packages;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using global::Common;
using Common;
using Poker;

/// <summary>
/// Вспомогательный класс для данных пакета.
/// </summary>
public class PackageNameHelper
{
    #region Методы

    /// <summary>
    /// Добавить позицию игрока в имя стата.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string SetPositions(Positions playerPositions, string statName)
    {
        // Any earlier position parameter is dropped so the name holds at most one. The new one
        // goes first, but SetParameters re-sorts the list afterwards.
        List<string> parameters = GetParameters(statName);
        parameters.RemoveAll(IsPositionParameter);
        parameters.Insert(0, playerPositions.ToStringRepresentation());
        return ReplaceParameters(statName, parameters);
    }

    /// <summary>
    /// Добавить позицию игрока и как ходит против кого в имя стата.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string SetPositionsVsPositions(Positions playerPositions, Positions villainPositions, string statName)
    {
        // Here "all" means the full set of positions, straddle included. All against all has no
        // name form.
        if (playerPositions == (Positions.Straddle | Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB) &&
            villainPositions == (Positions.Straddle | Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB))
        {
            throw new InvalidOperationException("Can't build stat name for all vs all positions");
        }

        // Against every villain there is no "vs" part, so only the player's positions are written.
        if (villainPositions == (Positions.Straddle | Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB))
        {
            return SetPositions(playerPositions, statName);
        }

        if (playerPositions == (Positions.Straddle | Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB |
                                Positions.BB))
        {
            return SetVsPositions(villainPositions, statName);
        }

        List<string> parameters = GetParameters(statName);
        parameters.RemoveAll(IsPositionParameter);
        // Writes "<player> vs <villain>" as one parameter. IsPositionParameter recognises it, so a
        // later call replaces it.
        parameters.Insert(0, $"{playerPositions.ToStringRepresentation()} vs {villainPositions.ToStringRepresentation()}");
        return ReplaceParameters(statName, parameters);
    }

    /// <summary>
    /// Добавить как ходит игрок против позиции.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string SetVsPositions(Positions villainPositions, string statName)
    {
        List<string> parameters = GetParameters(statName);
        parameters.RemoveAll(IsPositionParameter);
        // The player side is implied as all positions.
        parameters.Insert(0, $"vs {villainPositions.ToStringRepresentation()}");
        return ReplaceParameters(statName, parameters);
    }

    /// <summary>
    /// Добавить размер бета в bb (big blind). Левая граница включительно, правая исключительно.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string SetBetSizingInBB(double left, double right, string statName)
    {
        List<string> parameterValues = GetParameters(statName);
        parameterValues.RemoveAll(IsBetSizingParameter);

        // Example: left 2, right 5 gives "2-5bb". Left 10 with infinite right gives "10bb+". The
        // numbers are formatted with the current culture.
        string parameter = $"{left}";
        if (double.IsPositiveInfinity(right))
        {
            parameter += "bb+";
        }
        else
        {
            parameter = $"{parameter}-{right}bb";
        }

        // Any previous sizing parameter was removed above, so only one is kept.
        parameterValues.Add(parameter);

        return ReplaceParameters(statName, parameterValues);
    }

    /// <summary>
    /// Содержит ли имя стата параметры.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool ContainsParameters(string statName)
    {
        return statName.Contains('[');
    }

    /// <summary>
    /// Содержит ли имя стата параметр позиции игрока.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool ContainsPosition(string statName)
    {
        List<string> parameters = GetParameters(statName);
        return parameters.Any(IsPositionParameter);
    }

    /// <summary>
    /// Является ли параметр параметром позиции игрока.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool IsPositionParameter(string parameter)
    {
        // Matches by substring on enum names. For example, "vs BTN" is a position parameter, and
        // so is any text containing a name such as "MP".
        return EnumHelper.GetValues<Positions>().Any(x => parameter.Contains(x.ToString()));
    }

    /// <summary>
    /// Является ли параметр параметром сайзинга бета в bb.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool IsBetSizingParameter(string parameter)
    {
        // Any parameter containing "bb" counts as sizing, so BB-position text also matches here.
        // The comparer checks for positions first.
        return parameter.Contains("bb");
    }

    /// <summary>
    /// Вытаскивает параметры из имени стата.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<string> GetParameters(string statName)
    {
        string parametersString = GetParametersString(statName);
        // With no brackets the result is an empty list, never null. Each parameter is trimmed.
        return parametersString?.Split(';').ToList(x => x.Trim()) ?? new List<string>();
    }

    /// <summary>
    /// Вытаскивает из имени стата строку параметров.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetParametersString(string statName)
    {
        return statName.BetweenFirstAndNext("[", "]", 0)?.Trim();
    }

    /// <summary>
    /// Удалить параметры из имени стата.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string RemoveParameters(string statName)
    {
        if (ContainsParameters(statName) == false)
        {
            return statName;
        }

        int openIndex = statName.IndexOf('[');
        int closeIndex = statName.IndexOf(']');
        // Only the first bracketed group is removed, and it must close after it opens.
        return statName.Remove(openIndex, closeIndex - openIndex + 1).Trim();
    }

    /// <summary>
    /// Установить параметры в имя стата.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string SetParameters(string statName, IEnumerable<string> parameters)
    {
        List<string> parameterList = parameters.ToList();

        // With an empty list the name is returned with no "[]" added.
        if (parameterList.Any() == false)
        {
            return statName;
        }

        // Sorting goes through the comparer, which throws for an unknown parameter that is neither
        // a position nor a sizing.
        parameterList.Sort(new StatParameterPriorityComparer());

        return $"{statName} [{parameterList.AggregateToStr("; ").Trim()}]";
    }

    /// <summary>
    /// Заменить параметры в имени стата.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string ReplaceParameters(string statName, IEnumerable<string> parameters)
    {
        return SetParameters(RemoveParameters(statName), parameters);
    }

    /// <summary>
    /// Заменить параметры в имени стата.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string ReplaceParameters(string statName, string parameters)
    {
        // Takes the string as is, unsorted, and adds brackets even when the string is empty.
        return RemoveParameters(statName).Trim() + " [" + parameters + "]";
    }

    /// <summary>
    /// Добавить параметр к существующим параметрам в имени стата.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string AddParameter(string statName, string parameter)
    {
        List<string> parameterList = GetParameters(statName);
        parameterList.Add(parameter);
        statName = RemoveParameters(statName);

        return SetParameters(statName, parameterList);
    }

    /// <summary>
    /// Добавляет суффикс в имя стата перед параметрами.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string AddSuffix(string statName, string suffix)
    {
        if (statName == null)
        {
            // A null name gives just the suffix.
            return suffix;
        }

        // The suffix goes before " [", so parameters stay at the end.
        int parametersIndex = statName.IndexOf(" [", StringComparison.Ordinal);
        return parametersIndex == -1 ? statName + suffix : statName.Insert(parametersIndex, suffix);
    }

    /// <summary>
    /// Добавить действие в конец имени стата (перед параметрами).
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string AddAction(string statName, ActionTypes action)
    {
        IEnumerable<string> legalActions = EnumHelper.GetValues<ActionTypes>().Select(x => x.ToString()).Union(new[] {"Limp", "Donk", "CBet"});
        // When the name already ends with an action word, a dash joins the two actions. For
        // example, "CBet" plus Fold becomes "CBet-Fold".
        if (statName != null && legalActions.Any(x => RemoveParameters(statName).Trim().EndsWith(x)))
        {
            return AddSuffix(statName, "-" + action);
        }

        return AddSuffix(statName, action.ToString());
    }

    /// <summary>
    /// Добавить улицу в начало второй части стата (либо :, либо |).
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string AddStreet(string statName)
    {
        // When a separator is already trailing, only a space is added, so separators do not double
        // up.
        if (RemoveParameters(statName).Trim().EndsWith("|") || RemoveParameters(statName).Trim().EndsWith(":"))
        {
            return AddSuffix(statName, " ");
        }

        // The first street part uses ": ". Once a colon exists, later parts use " | ".
        return AddSuffix(statName, statName.Contains(":") ? " | " : ": ");
    }

    /// <summary>
    /// Удаляет параметры в которых содержатся одинаковые значения.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string RemoveDuplicatePars(string statName)
    {
        // Distinct compares exact trimmed text only.
        return ReplaceParameters(statName, GetParameters(statName).Distinct());
    }

    /// <summary>
    /// Сортирует параметры в имени стата по приоритету.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string SortParameters(string statName)
    {
        if (string.IsNullOrEmpty(statName))
        {
            throw new ArgumentException("Value cannot be null or empty.", nameof(statName));
        }

        // Descending order puts positions and sizings first and reverses the priority list, which
        // is the opposite of SetParameters' ascending sort.
        List<string> parameters = GetParameters(statName)?.OrderByDescending(x => x, new StatParameterPriorityComparer()).ToList();

        return parameters?.Count > 0 ? ReplaceParameters(statName, parameters) : statName;
    }

    /// <summary>
    /// Добавить пробел между str и следующим за ним текстом после него. Если его нет.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string AddSpaceAfter(string str, string statName)
    {
        // Doubled spaces collapse anywhere in the name, not only after str.
        return statName.Replace(str, str + " ").Replace("  ", " ");
    }

    #endregion
}
