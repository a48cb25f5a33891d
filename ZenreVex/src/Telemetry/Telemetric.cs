/*
 * Sends usage telemetry to Application Insights through one shared TelemetryClient that a static
 * constructor builds. That constructor fills session, user, version and device context, and
 * subscribes to application-closing and manual-import events from the event aggregator. Callers
 * use static helpers: TrackEvent turns alternating name/value arguments into a metrics dictionary,
 * TrackEventOnce drops repeats of an event name within the process, and SetContextProperty
 * attaches a string property to later items. TeleProperties, TeleMetrics and TeleEvents hold the
 * readable strings used as property keys, metric names and event names.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using Common;
using Common.CompositeEvents;
using ZenreVex.Hud;
using ZenreVex.Import;
using Microsoft.ApplicationInsights;
using Microsoft.ApplicationInsights.Channel;
using Microsoft.ApplicationInsights.Extensibility;
using Microsoft.ApplicationInsights.Extensibility.Implementation;
using Microsoft.Practices.Prism.Events;

namespace ZenreVex.Telemetry
{
    public class Telemetric
    {
        /// <summary>
        /// Shared client that every helper here writes to; because it is public, other code can
        /// also track through it directly with the same context.
        /// </summary>
        public static TelemetryClient Main;
        /// <summary>
        /// Event names already sent by TrackEventOnce; kept only in memory, so the set starts empty
        /// on each run.
        /// </summary>
        public static HashSet<string> TrackedOneTimeEvents;

        /// <summary>
        /// Runs once, on the first use of any Telemetric member, so the subscriptions below exist
        /// only from that point on.
        /// </summary>
        static Telemetric()
        {
            TrackedOneTimeEvents = new HashSet<string>();
            // Nothing is sent unless the APPLICATIONINSIGHTS_CONNECTION_STRING setting names the
            // endpoint and key.
            var configuration = TelemetryConfiguration.CreateDefault();
            // The client is still created when disabled, so every call in this class keeps working
            // but sends nothing.
            configuration.DisableTelemetry = string.IsNullOrEmpty(configuration.ConnectionString);
            Main = new TelemetryClient(configuration);

            // A fresh GUID per run, so each application start is a separate session.
            Main.Context.Session.Id = Guid.NewGuid().ToString();
            Main.Context.User.Id = new FingerPrintProvider().GetFingerPrint();
            // Account id reuses the fingerprint, so user and account views group the same machine.
            Main.Context.User.AccountId = Main.Context.User.Id;

            Main.Context.Component.Version = VersionProvider.VersionString.ToString();

            // InstalledUICulture is the UI language the operating system was installed with, not
            // the thread's current culture.
            Main.Context.Device.Language = CultureInfo.InstalledUICulture.Name;
            Main.Context.Device.OperatingSystem = Environment.OSVersion.VersionString;
            // Reported as width and height joined by "x", for example "1920x1080".
            Main.Context.Device.ScreenResolution = SystemParameters.PrimaryScreenWidth + "x" + SystemParameters.PrimaryScreenHeight;

            // The fingerprint is also stored as a custom property, so it travels with each later
            // item under the "Finger print" key.
            SetContextProperty(TeleProperties.FingerPrint, new FingerPrintProvider().GetFingerPrint());
            Workflow.EventAggregator.GetEvent<ApplicationClosing>().Subscribe(x =>
            {
                // The closing event carries the properties from HudTelemetry; Flush follows so
                // that buffered items are pushed out before the process ends.
                Main.TrackEvent(TeleEvents.ApplicationClosing, HudTelemetry.GetProperties());
                Main.Flush();
            });

            // Manual imports are counted with no properties or metrics.
            Workflow.EventAggregator.GetEvent<ManualImportStarted>().Subscribe(x => Main.TrackEvent(TeleEvents.ImportStarted));
        }

        /// <summary>
        /// Stores value.ToString() (null for null) under the given key; the client is returned so
        /// calls can be chained.
        /// </summary>
        public static TelemetryClient SetContextProperty(string property, object value)
        {
            Main.Context.Properties[property] = value?.ToString();
            return Main;
        }

        /// <summary>
        /// Metrics come as alternating name and value, e.g. TrackEvent(TeleEvents.HudShown,
        /// TeleMetrics.MaxTablesCount, 4) sends "Hud shown" with {"Max tables count": 4.0}; no
        /// properties are attached.
        /// </summary>
        public static TelemetryClient TrackEvent(string eventName, params object[] metrics)
        {
            Main.TrackEvent(eventName, null, ConvertToDictionary(metrics));
            return Main;
        }

        /// <summary>
        /// Keyed on the name alone, so a second call with the same name but other properties or
        /// metrics is dropped for the rest of the run.
        /// </summary>
        public static void TrackEventOnce(string eventName, Dictionary<string, string> properties = null, Dictionary<string, double> metrics = null)
        {
            if (!TrackedOneTimeEvents.Contains(eventName))
            {
                // The name is recorded before sending, so it is treated as sent even if the
                // tracking call throws.
                TrackedOneTimeEvents.Add(eventName);
                Main.TrackEvent(eventName, properties, metrics);
            }
        }

        /// <summary>
        /// Builds the metrics dictionary from a flat argument array: even positions are names, odd
        /// positions are values.
        /// </summary>
        private static Dictionary<string, double> ConvertToDictionary(object[] a)
        {
            // No arguments gives null rather than an empty dictionary, so the event goes out with
            // no metrics.
            if (a == null || a.Length == 0)
            {
                return null;
            }

            var d = new Dictionary<string, double>();

            for (var i = 0; i < a.Length; i += 2)
            {
                // Each name must be a string and appear once, since Dictionary.Add throws on a
                // repeated key; values go through invariant culture, so a string "1.5" becomes 1.5
                // whatever the user's locale.
                d.Add((string)a[i], Convert.ToDouble(a[i + 1], CultureInfo.InvariantCulture));
            }

            return d;
        }
    }

    /// <summary>
    /// Readable keys for context properties set through SetContextProperty; the static constructor
    /// fills them before first use.
    /// </summary>
    public class TeleProperties
    {
        public static string FingerPrint;
        public static string SerialKey;
        public static string PosgressPasswordType;
        public static string HasActiveTrial;
        public static string HasExpiredTrial;
        public static string HasSerialKey;
        public static string HasActiveSubscription;
        public static string HasExpiredSubsctiption;
        public static string NLMaxBB;
        public static string LimMaxBB;
        public static string TrnyMaxBuyIn;
        public static string SideTrackerAIDatabase;
        public static string SideTrackerDatabase;
        public static string IsImporting;
        public static string PgVersion;
        public static string UsesPokerMaster;
        public static string HasActivePokerMasterSubscription;
        public static string HasActivePokerMasterTrial;
        public static string HasExpiredPokerMasterTrial;
        public static string PokerMasterSubscriptionType;

        static TeleProperties()
        {
            // The strings, not the field names, are what the service receives, so changing a value
            // files later data under a new key.
            FingerPrint = "Finger print";
            SerialKey = "Serial key";
            PosgressPasswordType = "Postgress password";
            HasActiveTrial = "Has active trial";
            HasExpiredTrial = "Has expired trial";
            HasSerialKey = "Has Serial Key";
            HasActiveSubscription = "Has active subscription";
            HasExpiredSubsctiption = "Has expired subscription";
            NLMaxBB = "NL max bb";
            LimMaxBB = "LIM max bb";
            TrnyMaxBuyIn = "Tourney max buy-in";
            SideTrackerAIDatabase = "Side tracker ai database";
            SideTrackerDatabase = "Side tracker database";
            IsImporting = "Is importing";
            PgVersion = "PostgreSQL version";
            UsesPokerMaster = "Uses PokerMaster";
            HasActivePokerMasterSubscription = "Has Active PokerMaster subscription";
            HasActivePokerMasterTrial = "Has Active PokerMaster trial";
            HasExpiredPokerMasterTrial = "Has Expired PokerMaster trial";
            PokerMasterSubscriptionType = "PokerMaster subscription type";
        }
    }

    /// <summary>
    /// Readable metric names; these strings are the keys the service records when passed as names
    /// to TrackEvent.
    /// </summary>
    public class TeleMetrics
    {
        public static string ApplicationLoadingTimeSec;
        public static string PlayersInDatabaseCount;
        public static string FirstActivePlayerHandsCount;
        public static string SecondActivePlayerHandsCount;
        public static string ThirdActivePlayerHandsCount;
        public static string ReplayerCustomProfilesCount;
        public static string HandsInDatabaseTotal;
        public static string TrialDaysLeft;
        public static string DaysSubscriptionLeft;
        public static string DaysWhenSubscriptionExpired;
        public static string DaysPokerMasterSubscriptionLeft;
        public static string DaysPokerMasterTrialLeft;
        public static string MaxTablesCount;
        public static string MostOftenTablesCount;
        public static string MainRoom;
        public static string HandsPerSecond;
        public static string TotalHands;
        public static string ErrorsCount;
        public static string AvailableMemoryMb;
        public static string UsedMemoryMb;
        public static string ConvertionFromOldTime;

        static TeleMetrics()
        {
            // Units are part of the name, e.g. seconds here and milliseconds for the conversion
            // timing at the end of the list.
            ApplicationLoadingTimeSec = "App loading (sec)";
            PlayersInDatabaseCount = "Player in db count";
            FirstActivePlayerHandsCount = "First active player hands count";
            SecondActivePlayerHandsCount = "Second active player hands count";
            ThirdActivePlayerHandsCount = "Third active player hands count";
            ReplayerCustomProfilesCount = "Replayer custom profiles count";
            HandsInDatabaseTotal = "Hands in db total";
            TrialDaysLeft = "Trial days left";
            DaysSubscriptionLeft = "Days subscription left";
            DaysWhenSubscriptionExpired = "Days subscription expired";
            DaysPokerMasterSubscriptionLeft = "Days PokerMaster subscription left";
            DaysPokerMasterTrialLeft = "Days PokerMaster trial left";
            MaxTablesCount = "Max tables count";
            MostOftenTablesCount = "Most often tables count";
            MainRoom = "Main room";
            HandsPerSecond = "Hands per second";
            TotalHands = "Total hands";
            ErrorsCount = "Errors count";
            AvailableMemoryMb = "Available memory (mb)";
            UsedMemoryMb = "Used memory (mb)";
            ConvertionFromOldTime = "Convertion from old (ms)";
        }
    }

    /// <summary>
    /// Readable event names passed to TrackEvent, TrackEventOnce or the client directly, as the
    /// closing and import handlers above do.
    /// </summary>
    public class TeleEvents
    {
        public static string ApplicationStarted;
        public static string MainWindowLoaded;
        public static string ConnectionToDbFailedOnStartUp;
        public static string StartupDbDialogFailed;
        public static string LoadingShutdownTimerElapsed;
        public static string ApplicationClosing;
        public static string HudShown;
        public static string EditorOpened;
        public static string FilterEditorOpened;
        public static string CustomFilterTested;
        public static string CustomFilterShownInEditorPreview;
        public static string ImportFromSideDatabaseStarted;
        public static string ImportStarted;
        public static string LightImportCompleted;
        public static string LightImportStopped;
        public static string BuildStatsCompleted;
        public static string BuildStatsStopped;
        public static string MemoryLimitReahed;
        public static string RunNotFromAdmin;

        static TeleEvents()
        {
            // As with the other name classes, these strings are what the service stores, so
            // editing one separates its old and new data.
            ApplicationStarted = "Application started";
            MainWindowLoaded = "Main window loaded";
            ConnectionToDbFailedOnStartUp = "Connection to db failed on startup";
            StartupDbDialogFailed = "Database dialog failed on startup";
            LoadingShutdownTimerElapsed = "Loading shut down timer elapsed";
            ApplicationClosing = "Application closing";
            HudShown = "Hud shown";
            EditorOpened = "Editor opened";
            FilterEditorOpened = "Filter editor opened";
            CustomFilterTested = "Custom filter tested";
            CustomFilterShownInEditorPreview = "Custom filter shown in editors preview";
            ImportFromSideDatabaseStarted = "Import from side database started";
            ImportStarted = "Import started";
            LightImportCompleted = "Light import completed";
            LightImportStopped = "Light import stopped";
            BuildStatsCompleted = "Build stats completed";
            BuildStatsStopped = "Build stats stopped";
            MemoryLimitReahed = "Memory limit reached";
            RunNotFromAdmin = "Run not from admin";
        }
    }

    public class SessionMetrics
    {
    }
}
