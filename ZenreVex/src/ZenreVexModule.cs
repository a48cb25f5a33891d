/*
 * Starts the application in a fixed order and sets WPF-wide defaults. Initialize logs available
 * memory to telemetry, registers a started memory logger and monitor, and then initializes each
 * module in turn. The HudBaseController is registered just before HudModule, and user pack ids are
 * checked before they are logged. A loaded marked-hands provider is registered last.
 * OverrideMetadata makes Roboto the default font for text elements and text blocks and keeps
 * tooltips open for as long as possible.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Common;
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.Database;
using ZenreVex.Hud;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.PopupHudEditor;
using ZenreVex.RangeResearch;
using ZenreVex.Replayer;
using ZenreVex.Telemetry;
using HudBase;
using Microsoft.Practices.Prism.Events;

namespace ZenreVex
{
	public class ZenreVexModule
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Initialize(IEventAggregator eventAggregator = default(IEventAggregator))
		{
			LogSessions.Main.EnterMethod(nameof(ZenreVexModule) + "." + nameof(Initialize));
			// Trace.Close flushes and closes the System.Diagnostics trace listeners before module
			// startup.
			Trace.Close();
			LogSessions.Main.LogMessage("Creating memory provider...");
			Telemetric.Main.TrackMetric(TeleMetrics.AvailableMemoryMb, (double)new MemoryProvider(LogSessions.Main).GetAvailableMemoryMb(), null);
			LogSessions.Main.LogMessage("Memory counter created");
			Workflow.RegisterInstance(new MemoryLogger().Start());
			Workflow.RegisterInstance(new MemoryMonitor(new ImportMemoryLimitPolicy(8000), 10000, LogSessions.Main).Start());
			// This is the root-namespace Common module, which takes the event aggregator; the next
			// line is the ZenreVex.Common module.
			new global::Common.CommonModule().Initialize(eventAggregator);
			new Common.CommonModule().Initialize();
			new ModelModule().Initialize();
			new DatabaseModule().Initialize();
			new EditorModule().Initialize();
			new ReplayerModule().Initialize();
			new ImportModule().Initialize();
			new DataViewModule().Initialize();
			new LicenseModule().Initialize();
			Workflow.RegisterInstance(new HudBaseController());
			new HudModule().Initialize();
			PacksProvider.CheckUserPacksIds();
			new RangeResearchModule().Init();
			// UsedPacksIds may be null; the null-conditional then logs null instead of joining the
			// ids with commas.
			LogSessions.Main.LogString("PacksProvider.UsedPacksIds", PacksProvider.UsedPacksIds?.AggregateToStr(", "));
			// Load runs before registration, so consumers resolve an already loaded provider.
			Workflow.RegisterInstance<IMarkedHandsProvider>(new MarkedHandsProvider().Load());
			LogSessions.Main.LeaveMethod(nameof(ZenreVexModule) +"."+ nameof(Initialize));
		}

        /// <summary>
        /// A dependency property's metadata can be overridden only once per type, and a second call
        /// throws, so this should run once per process.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void OverrideMetadata()
        {
            FontFamily hud = new FontFamily(new System.Uri("pack://application:,,,/MaterialDalronexDesign;component/", UriKind.Absolute), "./Resources/Roboto/#Roboto");
            TextElement.FontFamilyProperty.OverrideMetadata(typeof(TextElement), new FrameworkPropertyMetadata(hud));
            TextBlock.FontFamilyProperty.OverrideMetadata(typeof (TextBlock), new FrameworkPropertyMetadata(hud));

			// Registering on DependencyObject covers every element type, and int.MaxValue
			// milliseconds is about 24.8 days.
			ToolTipService.ShowDurationProperty.OverrideMetadata(typeof(DependencyObject), new FrameworkPropertyMetadata(int.MaxValue));
		}
	}
}
