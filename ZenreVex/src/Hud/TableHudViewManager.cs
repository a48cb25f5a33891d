/*
 * Places a WPF visual tree built from a HudViewLogical over a table window and keeps it aligned
 * with that window. Create builds the tree inside a Grid container and has HudBaseController host
 * it over the table handle. It then sizes the container and subscribes to the controller's move,
 * resize and close events. OnNewHandReceived rebuilds the tree for new data and OnHandUpdate
 * refreshes the existing one, and both do nothing until Create has set IsHudCreated. Placement is
 * always derived the same way: read the table's client area, shift it for replayer windows, then
 * scale it with HudScaleHelper.
 */
using ZenreVex.Common;
using ZenreVex.DataView;
using Common;
using Gurock.SmartInspect;
using HudBase;
using System;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;

namespace ZenreVex.Hud
{
    public class TableHudViewManager : IDisposable
    {
        private SessionAdvanced log;
        private FrameworkElement rootElement;
        public IntPtr TableHwnd;
		private HudData data;
		private HudViewLogical logical;
		public System.Windows.Interop.HwndSource HwndSource { get; set; }

		/// <summary>
		/// Set only in Create, when the host HwndSource has a nonzero handle; the update methods
		/// return early while it is false, and Dispose clears it.
		/// </summary>
		public bool IsHudCreated { get; set; } // has table HUD shown at least ones (?)

		#region Constructor

		/// <summary>
		/// Wraps rootElement so that size and scale can be set on the container; each rebuild swaps
		/// the child inside it.
		/// </summary>
		private Grid tableHudContainer;
        public HudBaseController HudBaseController { get; set; }

		public TableHudViewManager()
		{
			// Resolved once at construction, so the subscriptions made in Create and removed on
			// close use the same controller instance.
			HudBaseController = Workflow.Get<HudBaseController>();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Create(HudViewLogical hudViewLogical, HudData hudData, SessionAdvanced log)
        {
	        var sw = Stopwatch.StartNew();
			log.EnterMethod($"TableHudView.ctstr, gamenumber={hudData.Hand.GameNumber}{(hudData.DynamicMessage != null ? $", #{hudData.DynamicMessage.IndexOverall}" : null)}");

            if (hudViewLogical == null)
                throw new ArgumentNullException(nameof(hudViewLogical));

            if (hudData == null)
                throw new ArgumentNullException(nameof(hudData));

            // A zero handle is rejected because every placement step reads the client area of
            // TableHwnd.
            if (hudData.TableHwnd == IntPtr.Zero)
                throw new ArgumentNullException(nameof(TableHwnd));


            this.log = log;
            TableHwnd = hudData.TableHwnd;
			data = hudData;
			logical = hudViewLogical;

            tableHudContainer = new System.Windows.Controls.Grid();
			// Built with no parent here because the next line adds it to the container; the
			// rebuild in OnNewHandReceived passes the container instead and adds no child itself.
			rootElement = ManualTreeHelper.BuildVisualTree(null, hudViewLogical, null);
            tableHudContainer.Children.Add(rootElement);

			rootElement.HorizontalAlignment = HorizontalAlignment.Stretch;
			rootElement.VerticalAlignment = VerticalAlignment.Stretch;

	        // If the client area cannot be read, Create returns before hosting or subscribing, so
	        // IsHudCreated stays false and later updates are ignored.
	        var hudTableArea = GetHudTableArea();
	        if (hudTableArea == null)
		        return;

	        // Hosting uses the unscaled area and gaps; the container's size and scale are applied
	        // afterwards by SetHudViewSize.
	        HwndSource = HudBaseController.ShowHudBaseOnWindow(hudData.TableHwnd, tableHudContainer, hudTableArea.Area, hudTableArea.ScaledGapX, hudTableArea.ScaledGapY, false);

			if (HwndSource != null && HwndSource.Handle != IntPtr.Zero)
				IsHudCreated = true;

			// On first show updateMargins is false, so logical.OnTableSizeChanged is not called;
			// only resize events pass true.
			SetHudViewSize(false);

			// The handlers receive events for every window and filter by TableHwnd; they are
			// removed in OnTableWindowClosed, not in Dispose.
			HudBaseController.WindowSizeChanged += OnTableWindowSizeChanged;
			HudBaseController.WindowMoved += OnTableWindowMoved;
			HudBaseController.WindowClosed += OnTableWindowClosed;

			sw.Stop();
			log.LeaveMethod($"TableHudView.ctstr, {sw.ElapsedMilliseconds}ms");
        }

		#endregion


		#region Public methods

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnNewHandReceived(HudViewLogical hudViewLogical, HudData hudData, Func<bool> toCancelHudUpdate)
		{
			if (!IsHudCreated)
				return;

			var sw = Stopwatch.StartNew();
			log.EnterMethod($"TableHudView.OnNewHandReceived, gamenumber={hudData.Hand.GameNumber}");
			LogSessions.Main.IncCounter("OnNewHandReceived");
			try
			{
				// recreate hud
				tableHudContainer.Children.Remove(rootElement);
				// The stored data and logical are replaced so that later OnHandUpdate calls and
				// placement steps use the new hand.
				data = hudData;
				logical = hudViewLogical;
				rootElement = ManualTreeHelper.BuildVisualTree(tableHudContainer, hudViewLogical, toCancelHudUpdate);

				SetHudViewSize();
			}
			catch (Exception exc)
			{
				log.LogException($"in TableHudView.OnNewHandReceived, tableHwnd={hudData.TableHwnd}, gamenumber={hudData.Hand.GameNumber}", exc);
			}
			sw.Stop();
			log.LeaveMethod($"TableHudView.OnNewHandReceived, {sw.ElapsedMilliseconds}ms");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnHandUpdate(Func<bool> toCancelHudUpdate)
		{
			if (!IsHudCreated)
				return;

			var sw = Stopwatch.StartNew();
			log.EnterMethod($"TableHudView.OnHandUpdate, gameNumber={data.Hand.GameNumber}");
			LogSessions.Main.IncCounter("OnHandUpdate");
			try
			{
				// Refreshes the existing tree from the stored logical without rebuilding it.
				ManualTreeHelper.UpdateVisualTree(logical, toCancelHudUpdate);
			}
			catch (Exception exc)
			{
				log.LogException($"in TableHudView.OnHandUpdate, tableHwnd={TableHwnd}, gamenumber={data.Hand.GameNumber}", exc);
			}
			sw.Stop();
			log.LeaveMethod($"TableHudView.OnHandUpdate, {sw.ElapsedMilliseconds}ms");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public HudTableArea GetHudTableArea()
		{
			System.Windows.Rect? area = WinApiHelper.GetClientArea(TableHwnd);

			if (area == null)
				return null;

			// Replayer windows have their area replaced by the replayer HUD size, offset past the
			// caption and shadow.
			if (data.HandSource == HandSources.Replayer)
				area = CorrectClientAreaForReplayer(area.Value, data.ReplayerViewModel.CurrentHand.ReplayerSize);

			return HudScaleHelper.GetHudTableArea(area.Value);
		}

		/// <summary>
		/// Reads the client area again rather than calling GetHudTableArea. The container is then
		/// set to the prescaled size with a ScaleTransform, so content lays out at the prescaled
		/// size and is drawn scaled. Any exception is logged as a warning and swallowed.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetHudViewSize(bool updateMargins = false)
        {
	        try
	        {
		        var area = WinApiHelper.GetClientArea(TableHwnd);
		        log.LogObjectValue("tableWindowArea", area);

		        if (area == null)
			        return;

		        if (data.HandSource == HandSources.Replayer)
		        {
			        area = CorrectClientAreaForReplayer(area.Value, data.ReplayerViewModel.CurrentHand.ReplayerSize);
				}

				var tableHudArea = HudScaleHelper.GetHudTableArea(area.Value);

				// cannot set rootElement.Width, BUT we can use a Grid as container for rootElement.
				tableHudContainer.Width = tableHudArea.PrescaledArea.Width;
		        tableHudContainer.Height = tableHudArea.PrescaledArea.Height;
		        // For example, a prescaled width of 800 with ScaleX 1.25 is drawn 1000 units wide.
		        tableHudContainer.LayoutTransform = new ScaleTransform(tableHudArea.ScaleX, tableHudArea.ScaleY);

		        // Repositions the host window after its content size changes.
		        MoveHudView();

		        // Only resize events call with true, letting the logical recompute margins against
		        // the new area.
		        if (updateMargins)
			        logical.OnTableSizeChanged(tableHudArea);
	        }
			catch (Exception exc)
	        {
				log.LogExceptionUnique("in TableHudController.SetHudViewSize", exc, null, Level.Warning);
	        }
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void MoveHudView()
		{
			try
			{
				var area = WinApiHelper.GetClientArea(TableHwnd);

				if (area == null)
					return;

				if (data.HandSource == HandSources.Replayer)
				{
					area = CorrectClientAreaForReplayer(area.Value, data.ReplayerViewModel.CurrentHand.ReplayerSize);
				}

				var tableHudArea = HudScaleHelper.GetHudTableArea(area.Value);
				// Area is in device-independent units; each value is truncated to int, then
				// converted to pixels before MoveWindow.
				WinApiHelper.MoveWindow(HwndSource.Handle, 
					((int)tableHudArea.Area.Left).FromDpiPixelsToPixels(), 
					((int)tableHudArea.Area.Top).FromDpiPixelsToPixels(), 
					((int)tableHudArea.Area.Width).FromDpiPixelsToPixels(), 
					((int)tableHudArea.Area.Height).FromDpiPixelsToPixels(), true);
			}
			catch (Exception exc)
			{
				log?.LogExceptionUnique("in TableHudController.SetHudViewSize", exc, null, Level.Warning);
			}
		}

		/// <summary>
		/// Keeps the area's left and top but shifts both by ShadowMarginShift and the top by a
		/// further 30 for the caption bar. Width and height come from replayerHudSize, so the
		/// client area's own size is ignored. With a shift of s, an area at (100, 50) becomes (100
		/// + s, 80 + s).
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static System.Windows.Rect CorrectClientAreaForReplayer(System.Windows.Rect replayerClientArea, System.Windows.Size replayerHudSize)
		{
			// make some corrections on .area because of the replayer HUD's caption bar; also take into account the window's drop shadow
			return new System.Windows.Rect(
				replayerClientArea.Left + MaterialDalronexDesign.MaterialWindow.ShadowMarginShift,
				replayerClientArea.Top + MaterialDalronexDesign.MaterialWindow.ShadowMarginShift + 30,
				replayerHudSize.Width,
				replayerHudSize.Height);
		}

		#endregion


		#region Event handlers

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnTableWindowMoved(IntPtr tableHwnd)
		{
			if (tableHwnd == this.TableHwnd)
			{
				log.LogVerbose($"Table {tableHwnd} moved");
				// Dispatched at Normal priority because MoveHudView works with WPF objects owned
				// by the UI thread.
				DispatcherHelper.InvokeIfNotSTA(MoveHudView, DispatcherPriority.Normal);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void OnTableWindowSizeChanged(IntPtr tableHwnd)
		{
			if (tableHwnd == this.TableHwnd)
			{
				log.LogVerbose($"Table {tableHwnd} resized");
				DispatcherHelper.InvokeIfNotSTA(delegate
				{
					// Resize passes updateMargins true, unlike the move handler, so margins follow
					// the new table size.
					SetHudViewSize(updateMargins:true);
				}, DispatcherPriority.Normal);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void OnTableWindowClosed(IntPtr tableHwnd)
		{
			if (tableHwnd == this.TableHwnd)
			{
				log.LogVerbose($"Table {tableHwnd} closed");

				// Closing only unsubscribes; the host window itself is released by Dispose.
				if (this.HudBaseController != null)
				{
					this.HudBaseController.WindowSizeChanged -= OnTableWindowSizeChanged;
					this.HudBaseController.WindowMoved -= OnTableWindowMoved;
					this.HudBaseController.WindowClosed -= OnTableWindowClosed;
				}
			}
		}

		#endregion


		#region IDisposable

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			// Drops the tree and data references and clears IsHudCreated so later update calls
			// return early; event subscriptions are left in place.
			HwndSource?.Dispose();
			rootElement = null;
			logical = null;
			data = null;
			this.IsHudCreated = false;
		}

		#endregion
	}
}
