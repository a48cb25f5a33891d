/*
 * Parses a table window title into TableTitleData flags and a table name. Each On call sets one
 * flag for its text, and Hold'em is taken as any title not flagged Omaha. For tourneys the name is
 * the text after the last '-'; otherwise it is the text between the second-to-last and last '-'.
 */
using System.Runtime.CompilerServices;
using ClientServerCommon;
using Common;
using ZenreVex.ParseAndProcess.Parsers;

namespace ZenreVex.Hud
{
	public class TableTitleDataHelperMPN : ITableTitleDataHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
		public TableTitleData GetData(string tableTitle)
        {
            var res = new TableTitleData { TableTitle = tableTitle };

            new StringReader(tableTitle)
                .On("Cap", r => res.IsCap = true)
                .On("Omaha", r => res.IsOmaha = true)
                .On("Fixed", r => res.IsLimit = true)
                .On("Pot Limit", r => res.IsPotLimit = true)
                .On("Table ", r => res.IsTourney = true)
                .On("Blaze", r => res.IsZoom = true)
                ;
            res.IsHoldem = !res.IsOmaha;
            // For a title "A - B - C", a tourney gets "C" and any other table gets "B".
            res.TableName = res.IsTourney ? tableTitle.FromLastToEnd("-").Trim() : new StringReader(tableTitle).SkipTo(tableTitle.LastIndexOf('-', tableTitle.LastIndexOf('-') - 1)).Skip(1).ReadUntil('-').Trim();
            return res;
        }
    }
}
