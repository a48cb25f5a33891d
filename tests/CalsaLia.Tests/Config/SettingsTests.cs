using System;
using System.IO;
using System.Linq;
using Common;
using Common.CompositeEvents;
using Xunit;
using ZenreVex.Config;
using ZenreVex.Model;

namespace CalsaLia.Tests.Config
{
	/// <summary>
	/// These tests change the process-wide current directory, so they share a collection with the
	/// converter tests and never run alongside them.
	/// </summary>
	[Collection("CurrentDirectory")]
	public class SettingsTests : IDisposable
	{
		readonly string _cwd = Environment.CurrentDirectory;
		/// <summary>
		/// xUnit builds a new instance for every test, so each test gets its own empty folder for
		/// the Config files.
		/// </summary>
		readonly string _dir = Directory.CreateTempSubdirectory().FullName;

		public SettingsTests()
		{
			Environment.CurrentDirectory = _dir;
		}

		public void Dispose()
		{
			// Saving fresh defaults returns the shared singletons to their defaults for later
			// tests. This has to happen before the current directory is restored, because Save
			// writes into this folder.
			new ConfigHudGeneral().Save();
			new ConfigHudDataView().Save();
			new ConfigGameTypes().Save();
			Environment.CurrentDirectory = _cwd;
			Directory.Delete(_dir, true);
		}

		[Fact]
		public void SavedSettingIsCurrentInIWhenSingletonChangedIsHandled()
		{
			// This stays null if the event never fires, and Assert.True(seen) then fails.
			bool? seen = null;
			Action<ConfigHudGeneral> handler = x => seen = ConfigHudGeneral.I.IsHudLocked;
			var changed = Workflow.EventAggregator.GetEvent<SingletonChanged<ConfigHudGeneral>>();
			changed.Subscribe(handler);
			try
			{
				Assert.False(ConfigHudGeneral.I.IsHudLocked);
				var viewModel = new ConfigHudGeneralViewModel { IsHudLocked = true };
				viewModel.GetModel().Save();

				Assert.True(seen);
				Assert.True(ConfigHudGeneral.I.IsHudLocked);
			}
			finally
			{
				// The event aggregator outlives this test, so the handler must not stay
				// subscribed.
				changed.Unsubscribe(handler);
			}
		}

		[Fact]
		public void SettingsWindowListsTheMarkedConfigsAndSavesOnlyOpenedPages()
		{
			var settings = new ConfigsViewModel();
			var pages = settings.Pages.ToDictionary(x => x.ConfigType);

			Assert.True(pages[typeof(ConfigHudDataView)].IsAutoView);
			Assert.True(pages[typeof(ConfigPopupDataView)].IsAutoView);
			Assert.True(pages[typeof(ConfigStatsBuilding)].IsAutoView);
			Assert.False(pages[typeof(ConfigHudGeneral)].IsAutoView);
			Assert.Equal("Hud Data View", pages[typeof(ConfigHudDataView)].Title);
			Assert.DoesNotContain(typeof(ConfigLanguage), pages.Keys);
			Assert.DoesNotContain(typeof(ConfigGameTypes), pages.Keys);

			var hudData = Assert.IsType<ConfigHudDataViewViewModel>(pages[typeof(ConfigHudDataView)].ViewModel);
			hudData.ShowAutoVsHero = true;
			var statsBuilding = Assert.IsType<ConfigStatsBuildingViewModel>(pages[typeof(ConfigStatsBuilding)].ViewModel);
			statsBuilding.Model.MaxBreakDuringSessionMin = 45;
			settings.Save();

			Assert.True(ConfigHudDataView.I.ShowAutoVsHero);
			Assert.Equal(45, ConfigStatsBuilding.I.MaxBreakDuringSessionMin);
			// The popup page's view model is never read, so that page counts as unopened and
			// writes no file.
			Assert.False(File.Exists(Path.Combine(_dir, "Config", nameof(ConfigPopupDataView) + ".cfg")));
		}

		[Fact]
		public void GameTypesAddedOnAFreshInstallGetTheirOwnIds()
		{
			var config = new ConfigGameTypes().Load();
			var list = new GameTypesListViewModel(config.GameTypes);
			list.AddNewItemCommand.Execute(null);
			list.AddNewItemCommand.Execute(null);
			list.Items[1].GameType.IsTourney = true;
			// GetModel writes the list items back into config.GameTypes. Without it, the ids 1 and
			// 2 would never reach the saved config.
			list.GetModel();
			config.Save();

			Assert.Equal(new[] { 1, 2 }, ConfigGameTypes.I.GameTypes.Select(x => x.Id));
			Assert.True(ConfigGameTypes.I.FindGameType(2).GameType.IsTourney);
		}
	}
}
