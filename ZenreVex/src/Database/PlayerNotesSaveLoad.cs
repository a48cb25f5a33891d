using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
	/// <summary>
	/// Keeps each player's notes as XML in a file of his own under Config\Notes, named after his
	/// nickname and room.
	/// </summary>
	public class PlayerNotesSaveLoad
	{
		private const string Extension = ".nts";

		private static string Dir => Path.Combine(Environment.CurrentDirectory, "Config", "Notes");

		public void SaveNotes(PlayerNotes notes)
		{
			var path = Path.Combine(Dir, FileHelper.ReplaceRestrictedCharsInFileName(notes.Player.Nickname) + "," + notes.Player.Room.ToAbbreviation() + Extension);
			new SaveLoadObjectXML().SaveObject(path, notes);
		}

		/// <summary>
		/// The notes of every player that has a file; a file that can't be read is left out.
		/// </summary>
		public List<PlayerNotes> LoadAllNotes()
		{
			if (!Directory.Exists(Dir))
				return new List<PlayerNotes>();
			var loader = new SaveLoadObjectXML();
			return Directory.GetFiles(Dir, "*" + Extension).Select(x => loader.TryLoadObject<PlayerNotes>(x)).Where(x => x != null).ToList();
		}
	}
}
