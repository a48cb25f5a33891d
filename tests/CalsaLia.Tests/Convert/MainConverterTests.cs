using System;
using System.IO;
using System.Linq;
using Common;
using ConvertFrom2_0Lib;
using Xunit;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.Database.Repository;
using ZenreVex.Model;
using ZenreVex.Poker;
using Old = ConvertFrom2_0Lib.Old;

namespace CalsaLia.Tests.Convert
{
	/// <summary>
	/// This class shares the current-directory collection with SettingsTests, so the two never
	/// change the directory at the same time.
	/// </summary>
	[Collection("CurrentDirectory")]
	public class MainConverterTests : IDisposable
	{
		readonly string _cwd = Environment.CurrentDirectory;
		readonly string _dir = Directory.CreateTempSubdirectory().FullName;

		public MainConverterTests()
		{
			Environment.CurrentDirectory = _dir;
		}

		public void Dispose()
		{
			// Saving defaults resets the config singletons, since the test reads
			// ConfigColorMarkers.I after the conversion.
			new ConfigColorMarkers().Save();
			new ConfigBoardGroups().Save();
			new ConfigBetSizing().Save();
			Environment.CurrentDirectory = _cwd;
			Directory.Delete(_dir, true);
			// This removes the folders created by Old20 paths that land beside _dir rather than
			// inside it.
			foreach (var dir in Directory.GetDirectories(Path.GetDirectoryName(_dir), Path.GetFileName(_dir) + "\\*"))
				Directory.Delete(dir, true);
		}

		/// <summary>
		/// The path of a 2.0 file or folder as the converter names it (Windows separators after the
		/// current directory; on Linux one name beside it).
		/// </summary>
		string Old20(string relative) => Environment.CurrentDirectory + relative;

		void Save<T>(string relativeDir, string file, T obj, ISaveLoadObjectService service)
		{
			// The folder is created first, because SaveObject is given only the file path.
			Directory.CreateDirectory(Old20(relativeDir));
			service.SaveObject(Path.Combine(Old20(relativeDir), file), obj);
		}

		[Fact]
		public void Folder20IsConvertedOnceIntoWhatTheProgramReads()
		{
			var proto = new SaveLoadObjectProto(Old.ProtobufOldModel.Model);
			var xml = new SaveLoadObjectXML();
			var reg = new Old.ColorMarker { Id = Guid.NewGuid(), Color = "#FF0000", Description = "Reg", IsReg = true };
			Save(@"\Config\FilterGroups", "1.fgroup", new Old.FilterGroup { Id = 1, Name = "3bets", FilterId = 5 }, proto);
			Save(@"\Config\Filters\", "5.filter", new Old.Filter { Id = 5, Name = "3bet", GroupsIds = { 1 }, HandStregth = new Old.HandStrengthFilter() }, proto);
			Save(@"\Config\Filters\", "6.filter", new Old.Filter { Id = 6, Name = "Cbet" }, proto);
			Save(@"\Config\HudProfiles", "1.hudprofile", new HudProfile { Id = 1, Name = "Main HUD" }, proto);
			new SaveLoadObjectProto().SaveObject(Old20(@"\Config\betSizing.cg"), new Old.ConfigBetSizing { DoNotCalculateBetSizingStats = true });
			xml.SaveObject(Old20(@"\Config\boardGroups.cg"), new Old.ConfigBoardGroups { BoardGroups = { new Old.BoardGroup { Id = 2, Name = "Monotone", FlopMask = Old.FlopBoard.AllThreeCardsOfOneSuit } } });
			xml.SaveObject(Old20(@"\Config\colorMarkers.cg"), new Old.ConfigColorMarkers { ColorMarkers = { reg } });
			Save(@"\ColorMarkers", "Ann.cm", new Old.PlayerColorMarker { Player = "Ann".ToNicknameRoom(Rooms.PokerStars), ColorMarker = reg }, xml);
			var notes = new PlayerNotes { Player = "Ann".ToNicknameRoom(Rooms.PokerStars) };
			notes.SetNote(0, "limps a lot");
			Save(@"\Notes", "Ann.h2nnote", notes, xml);

			// The second run must find nothing left to convert. The Single asserts below fail if
			// it imports anything twice.
			new MainConverter().Convert();
			new MainConverter().Convert();

			Assert.Equal("3bets", Assert.Single(new Repository<FilterGroup>().Load().ListObjects).Name);
			Assert.Equal(new[] { "3bet", "Cbet" }, new Repository<Filter>().Load().ListObjects.Select(x => x.Name).OrderBy(x => x));
			Assert.Equal("Main HUD", Assert.Single(new Repository<HudProfile>().Load().ListObjects).Name);
			Assert.True(new ConfigBetSizing().Load().DoNotCalculateBetSizingStats);
			var monotone = Assert.Single(new ConfigBoardGroups().Load().BoardGroups);
			Assert.Equal((2, "Monotone", FlopBoard.AllThreeCardsOfOneSuit), (monotone.Id, monotone.Name, monotone.FlopMask));
			var markers = new ColorMarkersRepository();
			markers.LoadAll();
			Assert.True(markers.Get("Ann".ToNicknameRoom(Rooms.PokerStars)).ColorMarker.IsReg);
			// The converted colour marker keeps its Guid, so players' markers still point at it.
			Assert.Equal(reg.Id, Assert.Single(ConfigColorMarkers.I.ColorMarkers).Id);
			Assert.Equal("limps a lot", new PlayerNotesProvider().GetNotes("Ann".ToNicknameRoom(Rooms.PokerStars)).GetNote(0));
			// Converted 2.0 files are removed from the old folder, which is what leaves the second
			// Convert with nothing to do.
			Assert.Empty(Directory.GetFiles(Old20(@"\Config\Filters\")));
			Assert.False(File.Exists(Old20(@"\Config\boardGroups.cg")));
		}
	}
}
