using System;
using System.IO;
using System.Linq;
using Common;
using LockConfig;
using Xunit;
using ZenreVex.Common;
using ZenreVex.Model;

namespace CalsaLia.Tests.LockConfig
{
	[Collection("CurrentDirectory")]
	public class LockConfigHelperTests : IDisposable
	{
		readonly string _cwd = Environment.CurrentDirectory;
		readonly string _root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
		readonly string _work;
		// The helper names the pack folder "<cwd>\<PackName>[<PackId>]"; off Windows that is a sibling of cwd.
		string PackDir => _work + "\\Pro[7]";

		public LockConfigHelperTests()
		{
			_work = Path.Combine(_root, "w");
			Directory.CreateDirectory(_work);
			Environment.CurrentDirectory = _work;
			// Only ordinary items get locked: base items and items from another pack are left out.
			// The filter sits in a subfolder, which the pack must keep.
			Save(Path.Combine("sub", "a"), new Filter { Id = 1, HandOptions = { [HandOptionParameters.MaxBb] = 100 } });
			Save("b", new Filter { Id = 2, IsBase = true });
			Save("c", new Filter { Id = 3, PackId = "old" });
			// Both files carry Id 5, yet the result counts one locked expression stat.
			Save("a", new ExpressionStat { Id = 5 });
			Save("b", new ExpressionStat { Id = 5 });
			Save("a", new HudProfile { Id = 1, Popup = Layout() });
			Save("b", new HudProfile { Id = 2, IsBase = true });
			Save("a", new PopupProfile { Id = 1, Popup = Layout() });
			Save("b", new PopupProfile { Id = 2, PackId = "old" });
		}

		public void Dispose()
		{
			Environment.CurrentDirectory = _cwd;
			Directory.Delete(_root, true);
		}

		static Popup Layout() => new Popup { StatPages = { new StatPage { StatPageItems = { new StatPageItem { Content = new StatsTable { Cells = { new StatsTableCell() } } } } } } };

		/// <summary>
		/// Paths resolve against the current directory, which the constructor set to the work
		/// folder.
		/// </summary>
		static void Save<T>(string name, T item) where T : MultiEntity =>
			new SaveLoadObjectProto().SaveObject(Path.Combine(PathsProvider.GetAbsoluteDir<T>(), name + PathsProvider.GetExtension<T>()), item);

		string[] Files<T>()
		{
			// The path is built by plain concatenation, matching the pack folder name the helper
			// uses.
			var dir = PackDir + PathsProvider.GetRelativeDir<T>();
			return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Select(x => Path.GetRelativePath(dir, x)).ToArray();
		}

		// Reads the pack back as the tracker does: Repository decrypts the locked files.
		T Pack<T>() where T : MultiEntity
		{
			// Repository loads relative to the current directory, so it moves into the pack and
			// back.
			Environment.CurrentDirectory = PackDir;
			try { return new Repository<T>().Load().ListObjects.Single(); }
			finally { Environment.CurrentDirectory = _work; }
		}

		[Fact]
		public void LockWritesEncryptedPackOfOrdinaryItems()
		{
			var result = LockConfigHelper.LockConfig(new LockConfigOptions { PackId = "7", PackName = "Pro", MaxBb = 50, MaxBuyIn = 10,
				HideFiltersInEditor = true, HideAutoDescriptions = true, HideDisplayOptionsInHudEditor = true, RemoveIfNotPurchased = true });

			Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { result.FiltersLocked, result.ExpressionStatsLocked, result.HudProfilesLocked, result.PopupProfilesLocked });
			Assert.Equal(new[] { Path.Combine("sub", "a.lflt") }, Files<Filter>());
			Assert.EndsWith(".lexs", Assert.Single(Files<ExpressionStat>()));
			Assert.Equal(new[] { "a.lhud" }, Files<HudProfile>());
			Assert.Equal(new[] { "a.lpop" }, Files<PopupProfile>());
			var filter = Pack<Filter>();
			Assert.Equal((1, "7", "Pro"), (filter.Id, filter.PackId, filter.PackName));
			// The option's MaxBb of 50 replaces the filter's 100, and MaxBuyIn is added.
			Assert.Equal(50, filter.HandOptions[HandOptionParameters.MaxBb]);
			Assert.Equal(10, filter.HandOptions[HandOptionParameters.MaxBuyIn]);
			Assert.True(filter.IsHiddenInEditor && filter.IsAutoDescriptionHidden);
			Assert.True(Pack<ExpressionStat>().IsHiddenInEditor);
			var hud = Pack<HudProfile>();
			var popup = Pack<PopupProfile>();
			foreach (var (item, layout) in new (MultiEntity, Popup)[] { (hud, hud.Popup), (popup, popup.Popup) })
			{
				// RemoveIfNotPurchased locks profiles and marks them for removal.
				// HideDisplayOptionsInHudEditor hides options on every cell and stat page item.
				Assert.True(item.IsLocked && item.ShouldBeRemovedIfNotPurchased && !item.IsHiddenInEditor);
				Assert.True(layout.GetAllCells().Single().IsDisplayOptionsHidden && layout.GetAllStatPageItems().Single().IsDisplayOptionsHidden);
			}
		}

		[Fact]
		public void WithoutRemoveIfNotPurchasedProfilesStayPlainAndHidingWholeProfileWins()
		{
			Directory.CreateDirectory(PackDir + PathsProvider.GetRelativeDir<Filter>());
			// A stale file already in the pack must be gone after locking.
			File.WriteAllText(PackDir + PathsProvider.GetRelativeDir<Filter>() + Path.DirectorySeparatorChar + "stale.lflt", "");

			LockConfigHelper.LockConfig(new LockConfigOptions { PackId = "7", PackName = "Pro", HideHudsPopupsInEditor = true, HideDisplayOptionsInHudEditor = true });

			Assert.Equal(new[] { Path.Combine("sub", "a.lflt") }, Files<Filter>());
			// Without RemoveIfNotPurchased, profiles keep their plain extensions while filters are
			// still locked.
			Assert.Equal(new[] { "a.hud" }, Files<HudProfile>());
			Assert.Equal(new[] { "a.pop" }, Files<PopupProfile>());
			var filter = Pack<Filter>();
			// No MaxBb was given, so the filter keeps its own 100.
			Assert.Equal(100, filter.HandOptions[HandOptionParameters.MaxBb]);
			Assert.False(filter.HandOptions.ContainsKey(HandOptionParameters.MaxBuyIn) || filter.IsHiddenInEditor);
			var hud = Pack<HudProfile>();
			var popup = Pack<PopupProfile>();
			foreach (var (item, layout) in new (MultiEntity, Popup)[] { (hud, hud.Popup), (popup, popup.Popup) })
			{
				Assert.True(item.IsLocked && item.IsHiddenInEditor && !item.ShouldBeRemovedIfNotPurchased);
				// Hiding the whole profile takes precedence, so display options stay visible.
				Assert.False(layout.GetAllCells().Single().IsDisplayOptionsHidden || layout.GetAllStatPageItems().Single().IsDisplayOptionsHidden);
			}
		}
	}
}
