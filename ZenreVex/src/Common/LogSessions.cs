/*
 * Creates and hands out named SmartInspect logging sessions. A fixed set of category sessions is
 * built in the static constructor. HUD and PokerMaster sessions are created on first request and
 * cached in dictionaries, keyed by table name, window handle, player and table, or connection
 * endpoints. Enable points SmartInspect at a pipe and a rotating file. It applies ConfigLogging
 * now and again on every change, setting the Active flag on category and cached sessions. The
 * three HUD dictionaries share _sessionsLock, while PokerMaster sessions are guarded by locking
 * their own dictionary.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;
using Common;
using Gurock.SmartInspect;
using CalsaLia.PokerMasterCore.Services;
using ZenreVex.Config;
using ZenreVex.Poker;

namespace ZenreVex.Common
{
    public class LogSessions
    {
        public static SessionAdvanced Main;
        public static SessionAdvanced Network;
        public static SessionAdvanced Import;
        public static SessionAdvanced AutoImport;
        public static SessionAdvanced Database;
        public static SessionAdvanced UserActions;
        public static SessionAdvanced Hud;
        public static SessionAdvanced Config;
        public static SessionAdvanced Replayer;
        public static SessionAdvanced RangeResearch;
        public static SessionAdvanced Notes;
        public static SessionAdvanced Editor;
        public static SessionAdvanced FilterEditor;
        public static SessionAdvanced SideSoftwareMessages;
        public static SessionAdvanced TrafficSniffer;
        public static SessionAdvanced PokerMaster;
        public static SessionAdvanced Live;
        /// <summary>
        /// HUD sessions keyed by table name. Filled by GetSession(string), which maps a null name
        /// to one shared placeholder key.
        /// </summary>
        private static readonly Dictionary<string, SessionAdvanced> _hudSessions;

        /// <summary>
        /// Dictionary key for per-player, per-table sessions. As a struct it uses default
        /// value-type equality, so lookups with an equal player and table name find the same entry.
        /// </summary>
        struct PlayerTableName
        {
            public NicknameRoom Player;
            public string TableName;
        }

        private static readonly Dictionary<IntPtr, SessionAdvanced> _hudSessionsByTable = new Dictionary<IntPtr, SessionAdvanced>();
        private static readonly Dictionary<PlayerTableName, SessionAdvanced> _hudSessionsByPlayerAndTableName = new Dictionary<PlayerTableName, SessionAdvanced>();
        private static readonly Dictionary<SourceDestination, SessionAdvanced> _pokerMasterSessions = new Dictionary<SourceDestination, SessionAdvanced>();
        /// <summary>
        /// Guards only the three HUD dictionaries. _pokerMasterSessions is locked on itself
        /// instead.
        /// </summary>
        private static readonly object _sessionsLock = new object();

        /// <summary>
        /// Runs before any static member is used, so every category field is non-null once the
        /// class is touched. SideSoftwareMessages logs under the name "Messages".
        /// </summary>
        static LogSessions()
        {
            Main = new SessionAdvanced(SiAuto.Si, "Main");
            Network = new SessionAdvanced(SiAuto.Si, "Network");

            Import = new SessionAdvanced(SiAuto.Si, "Import");
            AutoImport = new SessionAdvanced(SiAuto.Si, "AutoImport");
            Database = new SessionAdvanced(SiAuto.Si, "Database");
            UserActions = new SessionAdvanced(SiAuto.Si, "UserActions");
            Hud = new SessionAdvanced(SiAuto.Si, "Hud");

            Config = new SessionAdvanced(SiAuto.Si, "Config");
            Replayer = new SessionAdvanced(SiAuto.Si, "Replayer");
            RangeResearch = new SessionAdvanced(SiAuto.Si, "RangeResearch");
            Notes = new SessionAdvanced(SiAuto.Si, "Notes");
            Editor = new SessionAdvanced(SiAuto.Si, "Editor");
            FilterEditor = new SessionAdvanced(SiAuto.Si, "FilterEditor");
            SideSoftwareMessages = new SessionAdvanced(SiAuto.Si, "Messages");
            TrafficSniffer = new SessionAdvanced(SiAuto.Si, "TrafficSniffer");
            PokerMaster = new SessionAdvanced(SiAuto.Si, "PokerMaster");
            Live = new SessionAdvanced(SiAuto.Si, "Live");
            _hudSessions = new Dictionary<string, SessionAdvanced>();
        }

        /// <summary>
        /// Captured once when the type initializes. Later changes to the current directory don't
        /// move the log folder.
        /// </summary>
        public static string LogsDirectory = Environment.CurrentDirectory + "\\logs";

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Enable()
        {
            SiAuto.Si.AppName = "CalsaLia";
            string fileName;

            {
                string logsDir = LogsDirectory;
                // The folder must exist before the file connection below opens logs.sil inside it.
                DirectoryHelper.CreateIfNotExists(logsDir);
                fileName = logsDir + "\\logs.sil";
            }

            // Sends output both to a named pipe and to logs.sil. The file is capped at 1000 MB and
            // rotated weekly.
            SiAuto.Si.Connections = string.Format("pipe(), file(filename=\"{0}\", maxsize=\"{1}MB\", rotate=weekly)", fileName, 1000 /*MB*/);
            SiAuto.Si.Enabled = true;

            // Clears everything previously shown in connected viewers, so this run starts empty.
            SiAuto.Main.ClearAll();

            // Applies the current settings at once, then subscribes so every later ConfigLogging
            // change reapplies them.
            ONConfigLoggingChange(ConfigLogging.I);
            global::Common.Workflow.EventAggregator.GetEvent<global::Common.CompositeEvents.SingletonChanged<ConfigLogging>>().Subscribe(ONConfigLoggingChange);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static void ONConfigLoggingChange(ConfigLogging config)
        {
            // Only the passed config is logged here. The Active flags below are read from
            // ConfigLogging.I.
            Main.LogString("ConfigLogging", JsonHelper.Serialize(config));

            Hud.Active = ConfigLogging.I.EnableHudLogging;
            // Holding the lock keeps the Get* methods from adding entries while the values are
            // iterated.
            lock (_sessionsLock)
            {
                _hudSessions.Values.ForEach(x => x.Active = ConfigLogging.I.EnableHudLogging);
                _hudSessionsByTable.Values.ForEach(x => x.Active = ConfigLogging.I.EnableHudLogging);
                _hudSessionsByPlayerAndTableName.Values.ForEach(x => x.Active = ConfigLogging.I.EnableHudLogging);
            }

            AutoImport.Active = ConfigLogging.I.EnableAutoImportLogging;
            Database.Active = ConfigLogging.I.EnableDatabaseLogging;
            PokerMaster.Active = ConfigLogging.I.IsPokerMasterLoggingEnabled;

            // Locks the same object as GetPokerMasterSession, so a session can't be added while
            // the flags are being set.
            if (_pokerMasterSessions != null)
                lock (_pokerMasterSessions)
                    _pokerMasterSessions.Values.ForEach(x => x.Active = ConfigLogging.I.IsPokerMasterLoggingEnabled);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void OnStart()
        {
            Main.LogSystem();
            // The relative file name resolves against the current directory.
            Main.LogString("Version", FileVersionInfo.GetVersionInfo("CalsaLia.exe").FileVersion);
            Main.LogObject("CurrentCulture", Thread.CurrentThread.CurrentCulture.ToString());
            Main.LogObject("CurrentUICulture", Thread.CurrentThread.CurrentUICulture.ToString());
            Main.LogString("Default language", LanguageHelper.GetDefaultLanguage().ToString());
            Main.LogString("Current Language", ConfigLanguage.I.Language.ToString());
        }

        /// <summary>
        /// Runs under _sessionsLock, like the other lookups, so it is serialised with RemoveSession.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SessionAdvanced GetSession(NicknameRoom player, string tableName)
        {
            lock (_sessionsLock)
            {
                // Builds the lookup key. For nickname "nick" at table "T1", a new session is named
                // "nick,T1".
                PlayerTableName playerTableName = new PlayerTableName { Player = player, TableName = tableName };
                if(_hudSessionsByPlayerAndTableName.TryGetValue(playerTableName, out var session))
                    return session;

                // A new session starts with the current HUD logging flag, so later config changes
                // and creation stay consistent.
                session = new SessionAdvanced(SiAuto.Si, player.Nickname + "," + tableName){Active = ConfigLogging.I.EnableHudLogging};
                _hudSessionsByPlayerAndTableName.Add(playerTableName, session);
                return session;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SessionAdvanced GetPokerMasterSession(JalriVo.PacketReceivedEventArgs e)
        {
            // Monitor.Enter with lockTaken behaves like a lock statement. Exit runs only if the
            // lock was really acquired.
            bool lockTaken = false;
            SessionAdvanced session;
            try
            {
                Monitor.Enter(_pokerMasterSessions, ref lockTaken);
                var key = new SourceDestination(e.IPSource, e.Source.Port, e.IPDestination, e.Destination.Port);
                if (!_pokerMasterSessions.TryGetValue(key, out session))
                {
                    _pokerMasterSessions.Add(key, session = new SessionAdvanced(SiAuto.Si, string.Format("PM {0}:{1}->{2}",
                        key.IPSource, key.PortSource, key.PortDestination))
                        { Active = ConfigLogging.I.IsPokerMasterLoggingEnabled });
                }
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(_pokerMasterSessions);
            }

            // Returned after the lock is released. The session object itself isn't guarded by this
            // lock.
            return session;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SessionAdvanced GetTableSession(IntPtr tableHwnd)
        {
            lock (_sessionsLock)
            {
                if (_hudSessionsByTable.TryGetValue(tableHwnd, out var session))
                {
                    return session;
                }

                // Named by the handle's numeric value from IntPtr.ToString. Each window handle
                // gets one cached session.
                session = new SessionAdvanced(SiAuto.Si, tableHwnd.ToString()) { Active = ConfigLogging.I.EnableHudLogging };
                _hudSessionsByTable.Add(tableHwnd, session);
                return session;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SessionAdvanced GetSession(string tableName)
        {
            lock (_sessionsLock)
            {
                // Dictionary keys can't be null, so every null table name shares one session under
                // this placeholder.
                tableName = tableName ?? "Null TableNameMask";

                if (_hudSessions.TryGetValue(tableName, out var session))
                {
                    return session;
                }

                session = new SessionAdvanced(SiAuto.Si, tableName) { Active = ConfigLogging.I.EnableHudLogging };
                _hudSessions.Add(tableName, session);
                return session;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RemoveSession(Session ses)
        {
            lock (_sessionsLock)
            {
                // Casting throws InvalidCastException for a Session that isn't a SessionAdvanced.
                // If the table-name map reports a removal, the player-and-table map is skipped.
                // Sessions from GetTableSession aren't searched, so they stay cached.
                if (_hudSessions.RemoveFirstValue((SessionAdvanced)ses))
                    return;

                _hudSessionsByPlayerAndTableName.RemoveFirstValue((SessionAdvanced)ses);
            }
        }
    }
}
