/*
 * Imports poker hand histories and tournament summaries into the database, and archives the source
 * files. Hands come from the configured folders, a single directory or a side-tracker service. For
 * each file, a lazy sequence yields light-parsed hands that ImportNewHands filters, bulk-writes
 * and builds stats for. After the loop it saves build progress, widens the stored date range,
 * flushes player stats and saves tournament info. The static set of imported game numbers and the
 * imported flag are shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZenreVex.ParseAndProcess;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.ParseAndProcess.Entities;
using ZenreVex.ParseAndProcess.Helpers;
using ZenreVex.Poker;
using ZenreVex.Model;
using Common;
using Common.CompositeEvents;
using Gurock.SmartInspect;

namespace ZenreVex.Import
{
	public class AutoImportHelper
	{
		/// <summary>
		/// Runs once for the type, so the config-change handler is subscribed a single time however
		/// many helpers are created.
		/// </summary>
		static AutoImportHelper()
		{
			AutoImportedHands = new HashSet<long>();

			Workflow.EventAggregator.GetEvent<SingletonChanged<ConfigAutoImport>>()
				.Subscribe(OnConfigAutoImportChanged);
		}

		public AutoImportHelper()
		{
			_regHelper = Workflow.Get<IRegHelper>();
			_playersBaseStatsRepository = Workflow.Get<PlayersBaseStatsRepository>();
			_psdCache = Workflow.Get<PsdCache>();
		}

		public int ImportFreshHandsFromFolders(TimeSpan freshFilesMaxAge)
		{
			// The age filter runs before any parsing, so files last written at least
			// freshFilesMaxAge ago are never opened.
			return ImportNewHands(GetHandsToImport(GetFreshFilesToAutoImport(freshFilesMaxAge)));
		}

		public int ImportNewHandsFromSideTracker()
		{
			// Null results from light parsing are dropped before import.
			return ImportNewHands(ConfigAutoImport.I.SideTrackerService.Value.GetNewHands()
				.Select(x => ParseLightHelper.ParseLightOrCatch(x, null, null))
				.NotNull());
		}

		public int ImportNewHands(string directory)
		{
			// A missing directory returns zero without touching the database.
			if (!Directory.Exists(directory))
				return 0;

			return ImportNewHands(GetHandsToImport(
				HandsFromFilesProvider.GetHhFilesExcludingTempData(directory)));
		}

		public int ImportNewHands(IEnumerable<HandLightParseResult> handsLight)
		{
			var buildStatsHelper = new BuildStatsHelper(Workflow.Get<PsdCache>());

			var importedHandsCount = 0;
			// The id counter starts at the current database count and grows by one per written
			// hand, so with 100 hands stored the first new hand gets IdInDatabase 101.
			var handsCount = DatabaseService.GetHandsCount();
			var minDatePlayed = DateTime.MaxValue;
			var maxDatePlayed = DateTime.MinValue;
			using (var copyIn = new SaveHandLightServiceCopyIn(
				DatabaseService.GetIntValue(DatabaseService.ImportNumberKey)))
			{
				// The input is lazy, so files are read during this loop, and a file is marked
				// imported only when its hands have been fully enumerated.
				foreach (var handLight in handsLight.NotNull().Where(
					x => !AutoImportedHands.Contains(x.GameNumber)
						 && !DatabaseService.DatabaseContainsHand(x.GameNumber, x.Room)))
				{
					try
					{
						if (ApplicationHelper.IsShuttingDown)
							break;
						
						// The game number is recorded before writing, so a hand that later throws
						// is not retried by any later import in this process.
						IsAtLeastOneHandAutoImported = true;
						AutoImportedHands.Add(handLight.GameNumber);

						copyIn.Write(handLight);

						// DatePlayed is nullable, and a lifted comparison with null is false, so
						// undated hands leave the range unchanged.
						if (handLight.DatePlayed < minDatePlayed)
							minDatePlayed = handLight.DatePlayed ?? DateTime.Now;

						if (handLight.DatePlayed > maxDatePlayed)
							maxDatePlayed = handLight.DatePlayed ?? DateTime.Now;

						// Counted right after the write and before stats or building, so ids stay
						// aligned with the rows written even when a later step fails.
						handsCount++;

						handLight.PlayersParseData.ForEach(x =>
						{
							_playersBaseStatsRepository.UpdateBaseStats(x, handLight.Room);

							// When the cast yields null, removal of the player's cached entry is
							// skipped.
							var psdProvider = _regHelper.Cast<RegHelper>();
							psdProvider?.RemoveFromCache(x.Nickname.ToNicknameRoom(handLight.Room));
						});

						LogSessions.AutoImport.LogString(Level.Verbose, "Auto imported hh", handLight.HH.ToString());
						LogSessions.AutoImport.IncCounter("Autoimoprted hhs");

						// Only hands built into a non-null Hand count toward the return value, so
						// it can be lower than the number of rows written.
						var hand = Hand.FromHandHistory(handLight.HH, _regHelper, ConfigGameTypes.I.GameTypes, handLight.Room, false, false);

						if (hand != null)
						{
							hand.IdInDatabase = handsCount;

							LogSessions.AutoImport.LogMessage("Entry1 #" + hand.GameNumber);
							buildStatsHelper.HandleHand(hand, true, true);
							UnbuiltHandsProvider.IncreamentBuiltHandsCount(1);
							LogSessions.AutoImport.IncCounter("Autoimported hands");

							Workflow.EventAggregator.GetEvent<HandAutoImported>().Publish(hand);

							importedHandsCount++;
						}
					}
					catch (HandProcessingException)
					{
					}
					catch (HandParsingException)
					{
					}
					catch (DataFatalException)
					{
						// Aborts the whole import, and the save, date and flush steps after the
						// loop are skipped.
						throw;
					}
					catch (Exception ex)
					{
						// Any other failure is logged as a warning and the loop moves to the next
						// hand.
						LogSessions.AutoImport.LogExceptionUnique(
							$"in {nameof(AutoImportHelper)}.{nameof(ImportNewHands)}()", ex, null, Level.Warning);
					}
				}
			}

			buildStatsHelper.SaveProgress();

			// The sentinel start values mean no dated hand was written, so the stored range is
			// left as is.
			if (maxDatePlayed != DateTime.MinValue
				&& DatabaseService.MaxDatePlayed < maxDatePlayed)
				DatabaseService.MaxDatePlayed = maxDatePlayed;

			if (minDatePlayed != DateTime.MaxValue
				&& DatabaseService.MinDatePlayed > minDatePlayed)
				DatabaseService.MinDatePlayed = minDatePlayed;

			_playersBaseStatsRepository.FlushChanges();

			Workflow.Get<TournamentInfoRepository>().Save();

			return importedHandsCount;
		}

		public TournamentSummaryParseData ImportTournamentSummary(string filePath)
		{
			string content = null;

			TournamentSummaryParseData summary = null;

			content = File.ReadAllText(filePath);

			summary = TournamentSummaryParseHelper.ParseOrCatch(content, null);

			// A summary that is already imported is returned without being saved. A failed parse
			// returns null.
			if (summary == null || new TournamentSummaryDuplicatesService().IsImported(summary.TournamentId, summary.Room))
				return summary;

			using (var copyIn = new SaveTournamentSummaryCopyIn(
					DatabaseService.GetIntValue(DatabaseService.ImportNumberKey)))
			{
				copyIn.Write(new TournamentSummarySaveData(summary, content));
			}

			Workflow.Get<UnbuiltTournamentSummariesProvider>().IncrementSummariesCount(1);
			TournamentSummariesImportHelper.ImportSingleSummary(summary, true);

			Workflow.EventAggregator.GetEvent<TournamentSummaryAutoImported>().Publish(summary);

			return summary;
		}

		public void Arhive()
		{
			// Archiving is skipped while side-tracker import is enabled and its service is set.
			if (ConfigAutoImport.I.EnableImportFromSideTracker
				&& ConfigAutoImport.I.SideTrackerService != null)
				return;

			// Distinct compares path strings, so the same folder listed twice is archived once.
			if (ConfigAutoImport.I.EnableArchive)
				ConfigAutoImport.I.AutoImportFolders
					.Where(Directory.Exists)
					.Distinct()
					.SelectMany(x => Directory.GetFiles(x, "*", SearchOption.AllDirectories))
					.ForEach(x => new ArchiveService().ArchiveFile(
						x, ConfigAutoImport.I.ArchiveDirectory, null, false));
		}

		public void ArchiveFile(string file, FileStream fs, bool toLog = true)
		{
			if (ConfigAutoImport.I.EnableImportFromSideTracker
				&& ConfigAutoImport.I.SideTrackerService != null)
				return;

			if (ConfigAutoImport.I.EnableArchive)
				new ArchiveService().ArchiveFile(
					file, ConfigAutoImport.I.ArchiveDirectory, fs, toLog);
		}

		public IEnumerable<string> GetFilesToAutoImport()
		{
			return ConfigAutoImport.I.AutoImportFolders
				.Where(Directory.Exists)
				.SelectMany(HandsFromFilesProvider.GetHhFilesExcludingTempData);
		}

		public IEnumerable<string> GetOldFilesToArchive(TimeSpan? minAge)
		{
			var now = DateTime.Now;

			foreach (var file in GetFilesToAutoImport())
			{
				var info = new FileInfo(file);

				// With a null minAge the lifted comparison is false, so nothing is yielded.
				if ((now - info.LastWriteTime) >= minAge)
					yield return file;
			}
		}

		public IEnumerable<string> GetFreshFilesToAutoImport(TimeSpan? maxPeriod)
		{
			var now = DateTime.Now;

			foreach (var file in GetFilesToAutoImport())
			{
				var info = new FileInfo(file);

				// With a null maxPeriod the lifted comparison is false, so no file counts as
				// fresh.
				if ((now - info.LastWriteTime) < maxPeriod)
					yield return file;
			}
		}

		public IEnumerable<HandLightParseResult> GetHandsToImport(IEnumerable<string> files)
		{
			return files.SelectMany(GetHandsToImportFromFile);
		}

		public IEnumerable<HandLightParseResult> GetHandsToImportFromFile(string file)
		{
			if (IsFileContainsTempData(file))
				yield break;

			if (ImportedFilesService.IsFileImportedOrCatch(file, true))
				yield break;

			// Set only after the consumer resumes past a yielded hand. A file with no hands, or
			// one whose enumeration is stopped early, for example by the shutdown break, stays
			// unmarked.
			bool allHandsSuccessfullyImported = false;

			foreach (var handLight in HandsFromFilesProvider.GetHandsLightFromFile(file))
			{
				yield return handLight;

				allHandsSuccessfullyImported = true;
			}

			if (allHandsSuccessfullyImported)
				ImportedFilesService.MarkFileAsImported(file);
		}

		public static bool IsFileContainsTempData(string file)
		{
			// The check is a case-sensitive substring match on backslash-separated paths.
			return file.Contains("\\History\\TempData\\");
		}

		private static void OnConfigAutoImportChanged(ConfigAutoImport obj)
		{
			// Any change to the auto-import config resets the flag that records whether a hand was
			// imported.
			IsAtLeastOneHandAutoImported = false;
		}

		public static HashSet<long> AutoImportedHands;
		public static bool IsAtLeastOneHandAutoImported;
		private readonly IRegHelper _regHelper;
		private readonly PlayersBaseStatsRepository _playersBaseStatsRepository;
		private readonly PsdCache _psdCache;
	}
}
