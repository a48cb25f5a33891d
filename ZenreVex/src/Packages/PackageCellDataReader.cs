namespace ZenreVex.Packages;

using global::Common;
using ZenreVex.Common;
using ZenreVex.Poker;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

/// <summary>
/// Класс методов, для считывания информации из ячеек пакетов
/// </summary>
public class PackageCellDataReader
{
    #region Методы

    #region Работа с позициями

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool TryReadPositions(string text, out Positions pos)
    {
        // Parses a table cell into a set of positions and returns true only when at least one
        // position was found. Whitespace-only or unmatched text yields false with pos left empty.
        pos = default(Positions);

        if (string.IsNullOrWhiteSpace(text))
        {
            return false;
        }

        text = text.RemoveSpaces();
        text = text.Trim();

        if (text.ToLower() == "total" ||
            text.ToLower() == "any")
        {
            // "total" and "any" are matched case-insensitively and mean every position, straddle
            // included. The other keywords below are case-sensitive.
            pos = Positions.Straddle | Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 |
                  Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB;
            return true;
        }

        if (text == "Blinds")
        {
            pos = Positions.SB | Positions.BB;
            return true;
        }

        if (text == "EP")
        {
            pos = Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2;
            return true;
        }

        // This exact text maps to MP1 and MP2 only, not to UTG or MP.
        if (text == "UTG,MP")
        {
            pos = Positions.MP1 | Positions.MP2;
            return true;
        }

        // Enum names are tried in enum order, so a name that is a suffix of another can be cut
        // first. For example, in "UTG1,MP" the trailing "MP" is removed, then "UTG1," is still
        // found.
        foreach (Positions loopPositions in EnumHelper.GetValues<Positions>())
        {
            string formattedPosString = loopPositions.ToString();
            if (formattedPosString != text)
            {
                if (text.EndsWith(formattedPosString))
                {
                    // может то что position записано в конце. Что это позиция и ее можно вырезать
                    pos |= loopPositions;
                    // Only the matched tail is cut, so any remaining positions can still be found
                    // by later enum values.
                    text = text.Remove(text.Length - formattedPosString.Length, formattedPosString.Length).Trim();
                }

                if (text.Contains(formattedPosString + ","))
                {
                    // то что позиция записано в середине, что это позиция и ее можно вырезать
                    pos |= loopPositions;
                    text = text.Replace(formattedPosString + ",", "").Trim();
                    // After a middle match the loop goes straight to the next enum value and skips
                    // the exact-match check for this one.
                    continue;
                }
            }
            else // если формат совпал, это та позиция которая нам нужна и дальнейший разбор не имеет смысла
            {
                pos |= loopPositions;
                // The text now equals a single name, so nothing is left to parse.
                break;
            }
        }

        return pos != default(Positions);
    }

    #endregion

    #endregion
}
