using System;
using System.IO;
using Xunit;
using ZenreVex.Database;
using ZenreVex.Poker;

namespace CalsaLia.Tests.Database
{
	[Collection("CurrentDirectory")]
	public class PlayerNotesTests : IDisposable
	{
		readonly string _cwd = Environment.CurrentDirectory;
		readonly string _dir = Directory.CreateTempSubdirectory().FullName;

		public PlayerNotesTests()
		{
			Environment.CurrentDirectory = _dir;
		}

		public void Dispose()
		{
			Environment.CurrentDirectory = _cwd;
			Directory.Delete(_dir, true);
		}

		[Fact]
		public void SavedNoteIsLoadedByTheNextProvider()
		{
			// Notes are keyed by nickname and room, and a colon in the nickname is kept.
			var player = "Bob:1".ToNicknameRoom(Rooms.PokerStars);
			// Each step uses a new provider, so the note must come from storage and not from
			// memory.
			new PlayerNotesProvider().SaveNote(player, "calls too wide");

			var notes = new PlayerNotesProvider().GetNotes(player);
			Assert.Equal("calls too wide", notes.GetNote(0));
			Assert.Equal(player, notes.Player);
			Assert.Null(new PlayerNotesProvider().GetNotes("Bob:1".ToNicknameRoom(Rooms.Winamax)).GetNote(0));
		}
	}
}
