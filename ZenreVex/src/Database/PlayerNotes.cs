using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
	/// <summary>
	/// A player's notes: each note's text by the id of the filter it was written for (0 for a note
	/// on the player himself), with the time it was last written. XmlSerializer reads and writes it.
	/// </summary>
	public class PlayerNotes
	{
		public NicknameRoom Player;
		public List<PlayerNote> Notes = new List<PlayerNote>();

		/// <summary>
		/// Null when there is no note for the filter.
		/// </summary>
		public string GetNote(int filterId) => Notes.FirstOrDefault(x => x.FilterId == filterId)?.Text;

		public void SetNote(int filterId, string text)
		{
			Notes.RemoveAll(x => x.FilterId == filterId);
			Notes.Add(new PlayerNote { FilterId = filterId, Text = text, Date = DateTime.Now });
		}

		public bool HasNotes => Notes.Any(x => !string.IsNullOrWhiteSpace(x.Text));

		public HashSet<int> GetFilterIdsWithNotes() => new HashSet<int>(Notes.Where(x => x.FilterId != 0 && !string.IsNullOrWhiteSpace(x.Text)).Select(x => x.FilterId));
	}

	/// <summary>
	/// One note of a player: the filter it was written for (0 for the player himself), its text and
	/// when it was written.
	/// </summary>
	public class PlayerNote
	{
		public int FilterId;
		public string Text;
		public DateTime Date;
	}
}
