extern alias ConvertFrom20;

namespace CalsaLia
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Markup;
    using System.Windows.Threading;
    using Common;
    using Gurock.SmartInspect;
    using ZenreVex;
    using ZenreVex.Common;
    using ZenreVex.Config;
    using ZenreVex.DataView;
    using ZenreVex.Model;
    using ZenreVex.Telemetry;
    
    using Application = System.Windows.Application;

    /// <summary>
    /// Логика взаимодействия для App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Startup methods are kept from inlining so each keeps its own frame in stack traces.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnStartup(StartupEventArgs e)
        {
            void handleTask(object _, UnobservedTaskExceptionEventArgs eventArgs)
            {
                OnAppDomainUnhandledException(eventArgs.Exception);
            }

            void handleDispatcher(object _, DispatcherUnhandledExceptionEventArgs eventArgs)
            {
                var ex = eventArgs.Exception;

                // Only the first unhandled exception on the UI thread is reported; later ones are
                // left unhandled and skip the log, the dialog and the shutdown.
                if (ApplicationHelper.IsUnhandledExceptionCatched)
                {
                    return;
                }

                ApplicationHelper.IsUnhandledExceptionCatched = true;

                if (ApplicationHelper.IsShuttingDown)
                {
                    LogSessions.Main.LogException("Unhanlded exception while shutting down in the main thread", ex);
                    // While shutting down, the exception is only logged and marked handled, so no
                    // dialog shows during teardown.
                    eventArgs.Handled = true;
                }
                else
                {
                    LogSessions.Main.LogException("Unhandled exception in main thread", ex, Level.Fatal);

                    Telemetric.Main.TrackException(ex, new Dictionary<string, string> { { "Is Fatal", "true" } });
                    // Flush before the modal dialog so the fatal report is sent even if the
                    // process ends while the dialog is open.
                    Telemetric.Main.Flush();

                    eventArgs.Handled = true;

                    var dialog = new CriticalErrorDialogWindow
                    {
                        DataContext = new CriticalErrorDialogViewModel(ex),
                        Topmost = true
                    };

                    dialog.ShowDialog();

                    ApplicationHelper.ShutDown();
                }
            }

            base.OnStartup(e);

            LanguageHelper.OnPreviewApplicatonLoading();

            if (ConfigLanguage.I.CustomLanguage != null)
            {
                // Any custom language other than English falls back to Russian.
                var culture = ConfigLanguage.I.CustomLanguage == Languages.English ? "en-US" : "ru";
                Thread.CurrentThread.CurrentCulture = new CultureInfo(culture);
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(culture);

                // Overriding the Language default makes WPF bindings format numbers and dates with
                // the chosen culture. The thread culture alone does not do this. This can only be
                // done once per process.
                FrameworkElement.LanguageProperty.OverrideMetadata
                (
                    typeof(FrameworkElement),
                    new FrameworkPropertyMetadata(XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag))
                );
            }

            if (!DotNetVersionHelper.Is46RCOrHigher())
            {
                var link = new Hyperlink(new Run(".Net Framework 4.6"))
                {
                    NavigateUri = new Uri("http://www.google.com/?gws_rd=cr,ssl&ei=CJxOVuD1IYKLuwSsm4CACw#q=.net+framework+4.6")
                };

                // Opening the link starts the browser and then closes the application.
                link.RequestNavigate += (sender, e1) =>
                {
                    Process.Start(new ProcessStartInfo(e1.Uri.ToString()) { UseShellExecute = true });
                    ApplicationHelper.ShutDown();
                };

                var downloadFramework = new Window
                {
                    Content = new TextBlock { FontSize = 18, Margin = new Thickness(20) }.WithInlines(new Inline[] { new Run("Please, install "), link }),
                    SizeToContent = SizeToContent.WidthAndHeight,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen
                };

                downloadFramework.ShowDialog();
                // Closing the prompt without following the link also ends startup.
                Application.Current?.Shutdown();
                return;
            }

            // A 32-bit OS is rejected only when the bundled PostgreSQL bin directory is missing.
            if (!Environment.Is64BitOperatingSystem && !Directory.Exists(PgBundledServerHelper.PgsqlBinDirectory))
            {
                MessageBox.Show("32bit OS is not supported by this instanse. Please, download 32bit installer of CalsaLia");
                ApplicationHelper.ShutDown();
                return;
            }

            // The wait for another instance is given as 5000; its unit is set by
            // IsAnotherInstanceExisted.
            if (ApplicationInstanceHelper.IsAnotherInstanceExisted(5000))
            {
                MessageBox.Show("Another process of \"CalsaLia.exe\" running.");
                Application.Current.Shutdown();
                return;
            }

            // Crash handlers are attached only after the runtime, OS and single-instance checks,
            // so an early exit from those checks is never reported as a crash.
            Dispatcher.UnhandledException += handleDispatcher;

            UnhandledExceptionMonitor.UnhandledException += OnAppDomainUnhandledException;
            TaskScheduler.UnobservedTaskException += handleTask;

            Workflow.RegisterInstance(Application.Current.Dispatcher);

            var gcMonitor = new GCNotifier(new GCLogger(), 50);
            Workflow.RegisterInstance(gcMonitor);

            Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;

            Start();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnAppDomainUnhandledException(Exception ex)
        {
            ApplicationHelper.IsUnhandledExceptionCatched = true;

            if (ApplicationHelper.IsShuttingDown)
            {
                LogSessions.Main.LogException("Unhanlded exception while shutting down in a background thread", ex);

                return;
            }

            LogSessions.Main.LogException("Unhandled exception in background thread", ex, Level.Fatal);

            Telemetric.Main.TrackException(ex, new Dictionary<string, string> { { "Is Fatal", "true" } });
            Telemetric.Main.Flush();

            // A background exception has to show its dialog on the UI thread; Wait blocks this
            // thread until the user closes it, so ShutDown runs afterwards.
            DispatcherHelper.InvokeIfNotSTA(() =>
            {
                var dialog = new CriticalErrorDialogWindow
                {
                    DataContext = new CriticalErrorDialogViewModel(ex),
                    Topmost = true
                };

                dialog.ShowDialog();
            }, DispatcherPriority.Send)?.Wait();

            ApplicationHelper.ShutDown();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private async void Start()
        {
            Telemetric.TrackEvent(TeleEvents.ApplicationStarted);

            var splashViewModel = new SplashScreenViewModel();

            var splashScreen = new SplashScreen();
            splashScreen.DataContext = splashViewModel;
            splashScreen.Show();

            var conversionStopwatch = Stopwatch.StartNew();

            ModelModule.LoadProtoMetadata();
            new ConvertFrom20::ConvertFrom2_0Lib.MainConverter().Convert();

            conversionStopwatch.Stop();
            Telemetric.Main.TrackMetric(TeleMetrics.ConvertionFromOldTime, conversionStopwatch.ElapsedMilliseconds, null);

            // A false result from loading ends the application without showing the main window.
            if (await Loader.LoadAsync(splashViewModel))
            {
                splashScreen.Close();

                new MainWindow
                {
                    DataContext = new MainWindowViewModel()
                }.Show();
            }
            else
            {
                ApplicationHelper.ShutDown();
            }
        }
    }

    

    
}
