using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Npgsql;
using ProtoBuf;
using ZenreVex.Database;

namespace ZenreVex.Config
{
    /// <summary>
    /// Auto-import settings: watched folders, archiving of imported files and import from another
    /// tracker's database.
    /// </summary>
    [Serializable]
    [ProtoContract]
    [Config, ViewModel(typeof(ConfigAutoImportViewModel))]
    public class ConfigAutoImport : SingleFileObject<ConfigAutoImport>
    {
        /// <summary>
        /// Cache behind I.
        /// </summary>
        private static ConfigAutoImport _instance;

        [ProtoMember(1)]
        public List<string> AutoImportFolders = new List<string>();
        [ProtoMember(2)]
        public string ArchiveDirectory;
        [ProtoMember(3)]
        public bool EnableArchive;
        [ProtoMember(4)]
        public bool EnableImportFromSideTracker;
        [ProtoMember(5)]
        public string SideDatabaseName;
        /// <summary>
        /// The side database's server; together with SideDatabaseName it picks the side tracker
        /// service.
        /// </summary>
        [ProtoMember(6)]
        public ServerConnection SideServerConnection;

        /// <summary>
        /// The reader of the side tracker's database, made on first use: the first service kind
        /// whose own table the database holds, or null when none does.
        /// </summary>
        [ProtoIgnore]
        public Lazy<SideTrackerServiceBase> SideTrackerService;

        public ConfigAutoImport()
        {
            // ProtoIgnore keeps it out of the saved file, so it is built here.
            ResetSideTrackerService();
        }

        /// <summary>
        /// Call after changing SideServerConnection or SideDatabaseName. The Lazy keeps its first
        /// result, including null or a thrown exception, until it is replaced here.
        /// </summary>
        public void ResetSideTrackerService()
        {
            SideTrackerService = new Lazy<SideTrackerServiceBase>(CreateSideTrackerService);
        }

        private SideTrackerServiceBase CreateSideTrackerService()
        {
            // Without a connection or a database name, no database is touched.
            if (SideServerConnection == null || string.IsNullOrWhiteSpace(SideDatabaseName))
                return null;

            // Every concrete subclass must have a (string, ServerConnection) constructor, or
            // Activator throws MissingMethodException. GetTypes gives no fixed order, so when two
            // services match, which one wins is not fixed. FirstOrDefault stops at the first
            // match, so later ones are never created.
            return typeof(SideTrackerServiceBase).Assembly.GetTypes()
                .Where(x => x.IsSubclassOf(typeof(SideTrackerServiceBase)) && !x.IsAbstract)
                .Select(x => (SideTrackerServiceBase) Activator.CreateInstance(x, SideDatabaseName, SideServerConnection))
                .FirstOrDefault(HoldsUniqueTable);
        }

        /// <summary>
        /// Opens one connection per candidate; a connection failure propagates out of the Lazy.
        /// </summary>
        private static bool HoldsUniqueTable(SideTrackerServiceBase service)
        {
            using (NpgsqlConnection connection = service.GetConnection())
            using (NpgsqlCommand command = new NpgsqlCommand("select to_regclass(@table) is not null", connection))
            {
                connection.Open();
                command.Parameters.AddWithValue("table", service.UniqueTable);
                return (bool) command.ExecuteScalar();
            }
        }

        /// <summary>
        /// Loaded from its file on first access and reused after.
        /// </summary>
        public static ConfigAutoImport I => _instance ?? (_instance = new ConfigAutoImport().Load());
    }
}
