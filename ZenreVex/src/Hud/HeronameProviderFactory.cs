using System.Collections.Generic;
using System.Linq;
using ZenreVex.Config;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
	/// <summary>
	/// Finds the hero of a room's table among its nicknames: the hero name set for the room, else a
	/// hero name met in the room's hands.
	/// </summary>
	public static class HeronameProviderFactory
	{
		public static IHeronameProvider GetHeronameProvider(Rooms room)
		{
			return new ConfigHeronameProvider(room);
		}

		private class ConfigHeronameProvider : IHeronameProvider
		{
			private readonly Rooms room;

			public ConfigHeronameProvider(Rooms room)
			{
				this.room = room;
			}

			public string GetHeroname(IEnumerable<string> nicknames)
			{
				var names = nicknames.ToList();
				var heroname = ConfigRooms.I.GetHeroname(room);
				if (heroname != null && names.Contains(heroname))
					return heroname;
				return names.FirstOrDefault(x => ConfigHeronames.I.Heronames.Contains(new NicknameRoom { Nickname = x, Room = room }));
			}
		}
	}
}
