/*
 * Parses a table window title into TableTitleData. The text up to the first '-' becomes the
 * trimmed table name, and On calls set the cap, Omaha, fixed, pot-limit and tourney flags. Hold'em
 * is taken as any title not flagged Omaha.
 */
using ClientServerCommon;
using ZenreVex.ParseAndProcess.Parsers;
using System.Runtime.CompilerServices;

namespace ZenreVex.Hud
{
	public class TableTitleDataHelperWPN : ITableTitleDataHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
		public TableTitleData GetData(string tableTitle)
        {
            var res = new TableTitleData {TableTitle = tableTitle};

            // The calls run in order on one reader, so "Cap" is checked before the name is read
            // and "CAP" after it.
            new StringReader(tableTitle)
                .On("Cap", r => res.IsCap = true)
                .ReadUntil('-', x => res.TableName = x.Trim())
                .On("CAP", r => res.IsCap = true)
                .On("Omaha", r => res.IsOmaha = true)
                .On("Fixed", r => res.IsLimit = true)
                .On("Pot Limit", r => res.IsPotLimit = true)
                .On("Table ", r => res.IsTourney = true)
                ;
            res.IsHoldem = !res.IsOmaha;
            return res;
        }
    }
}
