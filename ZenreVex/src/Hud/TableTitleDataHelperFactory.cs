using ZenreVex.Poker;

namespace ZenreVex.Hud
{
	/// <summary>
	/// The reader of a room's table window titles; null for a room without one.
	/// </summary>
	public static class TableTitleDataHelperFactory
	{
		public static ITableTitleDataHelper GeTableTitleDataHelper(Rooms room)
		{
			switch (room)
			{
				case Rooms.Microgaming:
					return new TableTitleDataHelperMPN();
				case Rooms.WinningPokerNetwork:
					return new TableTitleDataHelperWPN();
				case Rooms.Winamax:
					return new TableTitleDataParserWinamax();
				default:
					return null;
			}
		}
	}

	/// <summary>
	/// The check that a room's table title fits the hand read from messages; null for a room
	/// without one.
	/// </summary>
	public static class VerifyTableTitleFactory
	{
		public static IVerifyTableTitle GetVerifyTableTitle(Rooms room)
		{
			return TableTitleDataHelperFactory.GeTableTitleDataHelper(room) == null ? null : new TableTitleStakesVerifier();
		}
	}
}
