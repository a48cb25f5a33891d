/*
 * Parses a hand-history table name into TableTitleData. The text before the first '/' becomes the
 * trimmed table name, and later On calls on the same reader set the Omaha and tourney flags.
 */
using ClientServerCommon;
using ZenreVex.ParseAndProcess.Parsers;
using System.Runtime.CompilerServices;

namespace ZenreVex.Hud
{
	public class TableTitleDataParserWinamax : ITableTitleDataHelper
    {
		/// <param name="tableTitle">Corresponds to HandHistory.TableName, i.e. Poker Pékin/2525/2</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TableTitleData GetData(string tableTitle)
        {
            var res = new TableTitleData {TableTitle = tableTitle};

            new StringReader(tableTitle)
                .ReadUntil('/', x => res.TableName = x.Trim())
                .On("Omaha", x => res.IsOmaha = true)
                .On("Tournament", x => res.IsTourney = true)
                ;
            return res;
        }
    }
}
