using Xunit;
using ZenreVex.Hud;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace CalsaLia.Tests.Hud
{
	public class TableTitleDataHelpersTests
	{
		[Fact]
		public void TitlesGiveTableNameAndGame()
		{
			// An MPN title has the game first, the table name second and the stakes last.
			var mpn = new TableTitleDataHelperMPN().GetData("Omaha Pot Limit - Brighton - 0.05/0.10");
			Assert.Equal("Brighton", mpn.TableName);
			Assert.True(mpn.IsOmaha && mpn.IsPotLimit && !mpn.IsHoldem && !mpn.IsTourney);
			// With only two parts, the second part is the table name.
			Assert.Equal("Table 12", new TableTitleDataHelperMPN().GetData("Sunday Special - Table 12").TableName);

			// WPN titles put the table name first.
			var wpn = new TableTitleDataHelperWPN().GetData("Avenger - NL Hold'em CAP - 0.5/1");
			Assert.Equal("Avenger", wpn.TableName);
			Assert.True(wpn.IsCap && wpn.IsHoldem);

			// Winamax titles are split by slashes, with the table name first.
			var winamax = new TableTitleDataParserWinamax().GetData("Nice 05 / Omaha / 0.05-0.10");
			Assert.Equal("Nice 05", winamax.TableName);
			Assert.True(winamax.IsOmaha && !winamax.IsTourney);
		}

		[Fact]
		public void FactoriesGiveEachRoomItsTitleParserAndCheckTheStakes()
		{
			Assert.IsType<TableTitleDataHelperMPN>(TableTitleDataHelperFactory.GeTableTitleDataHelper(Rooms.Microgaming));
			Assert.IsType<TableTitleDataHelperWPN>(TableTitleDataHelperFactory.GeTableTitleDataHelper(Rooms.WinningPokerNetwork));
			Assert.IsType<TableTitleDataParserWinamax>(TableTitleDataHelperFactory.GeTableTitleDataHelper(Rooms.Winamax));
			// PokerStars has neither a title parser nor a verifier.
			Assert.Null(TableTitleDataHelperFactory.GeTableTitleDataHelper(Rooms.PokerStars));
			Assert.Null(VerifyTableTitleFactory.GetVerifyTableTitle(Rooms.PokerStars));

			var verifier = VerifyTableTitleFactory.GetVerifyTableTitle(Rooms.Winamax);
			var data = TableTitleDataHelperFactory.GeTableTitleDataHelper(Rooms.Winamax).GetData("Nice 05 / Omaha / 0.05-0.10");
			// The title's stakes, 0.05-0.10, must match the hand's big blind: 0.1 passes and 0.25
			// does not.
			Assert.True(verifier.IsValid(data, new Hand { BBAmount = 0.1 }));
			Assert.False(verifier.IsValid(data, new Hand { BBAmount = 0.25 }));
		}
	}
}
