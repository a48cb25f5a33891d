using System;
using System.IO;
using Common;
using Xunit;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.Database.Repository;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace CalsaLia.Tests.Database
{
	/// <summary>
	/// Tests in this collection change the process-wide current directory, so they must not run
	/// alongside each other.
	/// </summary>
	[Collection("CurrentDirectory")]
	public class ColorMarkersTests : IDisposable
	{
		readonly string _cwd = Environment.CurrentDirectory;
		readonly string _dir = Directory.CreateTempSubdirectory().FullName;

		public ColorMarkersTests()
		{
			// Config files are written under the current directory, so each test gets its own
			// temporary folder.
			Environment.CurrentDirectory = _dir;
		}

		public void Dispose()
		{
			Environment.CurrentDirectory = _cwd;
			Directory.Delete(_dir, true);
		}

		[Fact]
		public void MarkedPlayerIsSavedInHisFileAndCountsAsRegular()
		{
			var reg = new ColorMarker { Id = Guid.NewGuid(), Color = "#00FF00", Description = "Reg", IsReg = true };
			// ConfigColorMarkers.I is shared, so the marker is removed again in finally.
			ConfigColorMarkers.I.ColorMarkers.Add(reg);
			try
			{
				var repository = new ColorMarkersRepository();
				repository.LoadAll();
				var regHelper = new RegHelper();
				Workflow.RegisterInstance(repository);
				Workflow.RegisterInstance<IColorMarkersProvider>(new ColorMarkersProvider(repository, regHelper));
				var player = "O'Neil".ToNicknameRoom(Rooms.PokerStars);
				Assert.False(regHelper.IsReg(player.Nickname, player.Room, null));

				new ColorMarkerDialogViewModel(player).ColorMarker = reg;
				Assert.True(regHelper.IsReg(player.Nickname, player.Room, null));

				// The file name is the nickname as given, apostrophe included, then a comma, the
				// room abbreviation and ".cm".
				var file = Path.Combine(_dir, "Config", "ColorMarkers", "O'Neil,PS.cm");
				Assert.Equal(reg.Id, new SaveLoadObjectJson().LoadObject<PlayerColorMarker>(file).ColorMarker.Id);
				var loaded = new ColorMarkersRepository();
				loaded.LoadAll();
				Workflow.RegisterInstance(loaded);
				Assert.True(new RegHelper().IsReg(player.Nickname, player.Room, null));
				// After a reload, the player's marker resolves to the configured instance itself,
				// not to an equal copy.
				Assert.Same(reg, new ColorMarkerDialogViewModel(player).ColorMarker);
			}
			finally
			{
				ConfigColorMarkers.I.ColorMarkers.Remove(reg);
			}
		}
	}
}
