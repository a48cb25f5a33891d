using System.Collections.Generic;

namespace ZenreVex.DataView
{
	/// <summary>
	/// A note box's saved content: the document's XAML without its hands, and the hands with the
	/// document offsets they sit at.
	/// </summary>
	public class NoteBoxData
	{
		public string DocumentsXaml;
		public List<NotedHand> NotedHands = new List<NotedHand>();
	}

	/// <summary>
	/// A hand in a note: its history text and its offset in the document.
	/// </summary>
	public class NotedHand
	{
		public string Hh;
		public int OffsetIndex;
	}
}
