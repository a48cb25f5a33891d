/*
 * Locates the window handle of the poker table where a hand was played by matching window titles
 * against the hand's table name. FindTable chooses which window searches to run, and in what
 * order, from the hand's room and the converted-hand-history setting. Each search is handed
 * IsTableMatch as its title filter.
 */
using System;
using System.Linq;
using Common;
using ZenreVex.Config;
using ZenreVex.ParseAndProcess;
using ZenreVex.ParseAndProcess.Parsers;
using ZenreVex.Poker;

namespace ZenreVex.Hud;

public class FindTableHelper : IFindTable
{
    #region Methods

    public IntPtr FindTable(Hand hand)
    {
        // Pacific tables go through FindTablePacific, first with the room's own class name and
        // then with "Qt5QWindowIcon". A search with no class name is tried last, and only when the
        // converted-hand-history setting is on.
        if (hand.Room is Rooms.Pacific)
        {
            var result = WinApiHelper.FindTablePacific(x => IsTableMatch(hand.TableName, hand.Room, x), hand.Room.GetClassName());
            if (result == IntPtr.Zero)
                result = WinApiHelper.FindTablePacific(x => IsTableMatch(hand.TableName, hand.Room, x), "Qt5QWindowIcon");

            if (ConfigHudGeneral.I.EnableHudBasedOnConvertedHh)
                if (result == IntPtr.Zero)
                    result = WinApiHelper.FindTable(x => IsTableMatch(hand.TableName, hand.Room, x));

            return result;
        }

        IntPtr hWnd;
        hWnd = WinApiHelper.FindTable(x => IsTableMatch(hand.TableName, hand.Room, x), hand.Room.GetClassName());
        if (hWnd != IntPtr.Zero)
            return hWnd;

        // These room-specific fallbacks run only after the class-name search returned IntPtr.Zero,
        // and they may still leave hWnd at zero.
        if (hand.Room is Rooms.WinningPokerNetwork)
            hWnd = WinApiHelper.FindTable(x => IsTableMatch(hand.TableName, hand.Room, x));

        if (hand.Room == Rooms.IPoker)
            hWnd = WinApiHelper.FindTable(x => IsTableMatch(hand.TableName, hand.Room, x), "Qt5QWindowIcon");

        if (ConfigHudGeneral.I.EnableHudBasedOnConvertedHh)
            if (hWnd == IntPtr.Zero)
                return WinApiHelper.FindTable(x => IsTableMatch(hand.TableName, hand.Room, x));

        return hWnd;
    }

    public bool IsTableMatch(string tableName, Rooms room, string tableTitle)
    {
        var index = tableTitle.IndexOf(tableName, StringComparison.Ordinal);
        if (index == -1)
            return false;

        // PokerStars titles are accepted on a bare substring match. Other rooms go through the
        // checks below, which reject titles whose name differs only by a trailing number.
        if (room == Rooms.PokerStars)
            return true;

        //есть таблицы у которых названия совпадают(отличаются только номером)
        // при это в названии находихя точки/пробелы/скобки(binateric)
        var r = new StringReader(tableTitle);
        r.SkipTo(index + tableName.Length);
        // If an integer can be read from the position just past the name, the title belongs to
        // another table. For example, name "Alpha" does not match title "Alpha2".
        var numInTableTitle = r.ReadIntFromCurrent(true);
        if (numInTableTitle != null)
            return false;
        //если название таблицы само заканчивается на число, то проверку ниже лучше пропустить
        if (tableName.EndsWithInteger())
            return true;

        var r2 = new StringReader(tableTitle).SkipTo(index + tableName.Length);
        // When a space follows the name, the integer after it must be at least 100: " 5" returns
        // false and " 250" falls through to true. If no integer is read, i1 stays null, the
        // comparison is false and the match stands.
        if (r2.Current == ' ')
        {
            int? i1 = null;
            i1 = r2.Skip(1).ReadIntFromCurrent(true);
            const int minimalDiff = 100;
            if (i1 < minimalDiff)
                return false;
        }

        return true;
    }

    #endregion
}
