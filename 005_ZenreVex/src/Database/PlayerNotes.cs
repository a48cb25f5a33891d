using System.Collections.Generic;
using System.Linq;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
	/// <summary>
	/// A player's notes: the text of each note by the id of the filter it was written for (0 for
	/// a note on the player himself).
	/// </summary>
	public class PlayerNotes
	{
		public NicknameRoom Player;
		public Dictionary<int, string> Notes = new Dictionary<int, string>();

		public HashSet<int> GetFilterIdsWithNotes() => new HashSet<int>(Notes.Where(x => x.Key != 0 && !string.IsNullOrWhiteSpace(x.Value)).Select(x => x.Key));
	}
}
