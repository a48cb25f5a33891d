using System.Collections.Generic;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
	/// <summary>
	/// The players' notes by nickname and room, read from the notes store when it is created and
	/// written back to it note by note.
	/// </summary>
	public class PlayerNotesProvider
	{
		private readonly PlayerNotesSaveLoad _saveLoad = new PlayerNotesSaveLoad();
		private readonly Dictionary<NicknameRoom, PlayerNotes> _notes = new Dictionary<NicknameRoom, PlayerNotes>();

		public PlayerNotesProvider()
		{
			foreach (var notes in _saveLoad.LoadAllNotes())
				_notes[notes.Player] = notes;
		}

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

		/// <summary>
		/// Writes the player's note on himself (filter 0) and saves his notes.
		/// </summary>
		public void SaveNote(NicknameRoom player, string text)
		{
			var notes = GetNotes(player);
			lock (_notes)
				notes.SetNote(0, text);
			_saveLoad.SaveNotes(notes);
		}
	}
}
