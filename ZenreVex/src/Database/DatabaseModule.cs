/*
 * Sets up the database layer at startup. It updates the schema and creates the large-objects
 * table, then builds the repositories, caches and providers and registers each one with Workflow
 * so other code can look them up. Repositories that others depend on are created before their
 * dependents. Slow loads run on background tasks, so Initialize returns before they finish.
 */
using System;
using System.Threading.Tasks;
using Common;
using ZenreVex.Database.Repository;
using ZenreVex.Telemetry;

namespace ZenreVex.Database
{
    public class DatabaseModule
    {
        /// <summary>
        /// Read only inside Initialize, so it must be set before that call; this one flag gates
        /// both the base-stats background load and the players repository load.
        /// </summary>
        public static bool LoadPlayersBaseStats = true;
        public static bool LoadTournamentInfo = true;

        public void Initialize()
        {
            // The schema update and table creation run first, before any repository touches the
            // database.
            UpdateDbHelper.Update();

            LargeObjectsTableHelper.CreateTableIfNotExists();

            Workflow.RegisterInstance(new PlayerNotesProvider());

            var colorMarkersRepository = new ColorMarkersRepository();
            // Loaded synchronously so the ColorMarkersProvider built below sees the markers at
            // once.
            colorMarkersRepository.LoadAll();
            Workflow.RegisterInstance(colorMarkersRepository);
            var playersBaseStatsRepository = new PlayersBaseStatsRepository();
            Workflow.RegisterInstance(playersBaseStatsRepository);
            if (LoadPlayersBaseStats)
            {
                playersBaseStatsRepository.LoadInBackground();
            }

            var regHelper = new RegHelper();
            Workflow.RegisterInstance<IRegHelper>(regHelper);
            Workflow.RegisterInstance<IColorMarkersProvider>(new ColorMarkersProvider(colorMarkersRepository, regHelper));

            // One instance is registered under its own type and under the interface, so both
            // lookups return the same cache.
            var psdCache = new PsdCache { ClearOnManualImportStopped = true };
            Workflow.RegisterInstance(psdCache);
            Workflow.RegisterInstance<IPlayerStatisticsDataProvider>(psdCache);

            var repo = new PlayersRepository();

            Workflow.RegisterInstance(repo);

            if (LoadPlayersBaseStats)
            {
                Task.Factory.StartNew(repo.Load);
            }

            TournamentInfoRepository tournamentInfoRep = new TournamentInfoRepository();
            Workflow.RegisterInstance(tournamentInfoRep);
            if (LoadTournamentInfo)
            {
                // A load failure is caught on the task and reported to the user in a dialog
                // instead of being dropped.
                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        tournamentInfoRep.Load();
                    }
                    catch (Exception)
                    {
                        Workflow.Get<IMessageDialogService>()
                            .ShowOkDialog("Failed to load tournaments data! Database is corrupted. Please, rebuild stats.");
                    }
                });
            }

            Workflow.RegisterInstance(new ProcessedSummariesProvider());
            Workflow.RegisterInstance<IDatabaseDialogService>(new DatabaseDialogService());

            Telemetric.Main.TrackMetric(TeleMetrics.HandsInDatabaseTotal, DatabaseService.GetHandsCount());
        }
    }
}
