using System.Collections.Generic;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
	/// <summary>
	/// The players' notes by nickname and room.
	/// </summary>
	public class PlayerNotesProvider
	{
		private readonly Dictionary<NicknameRoom, PlayerNotes> _notes = new Dictionary<NicknameRoom, PlayerNotes>();

		/// <summary>
		/// A player without notes gets an empty set of his own.
		/// </summary>
		public PlayerNotes GetNotes(NicknameRoom player)
		{
			lock (_notes)
			{
				if (!_notes.TryGetValue(player, out var notes))
					_notes.Add(player, notes = new PlayerNotes { Player = player });
				return notes;
			}
		}
	}
}
