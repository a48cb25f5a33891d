/*
 * Declares Prism aggregator events for HUD elements the user has moved. Each of these payloads
 * carries the moved element's logical view and a point Delta. An event announcing a new dynamic
 * hand is declared as well. HudModule registers the HUD services as single instances with Workflow
 * and sends table closing to the HUD manager.
 */
using Microsoft.Practices.Prism.Events;
using System;
using System.Threading.Tasks;
using System.Windows;
using Common;
using ZenreVex.DataView;

namespace ZenreVex.Hud
{
	public class StatPageItemMovedInHud : CompositePresentationEvent<StatPageItemMovedInHudEventArgs>
	{
	}

	public class HudMenuMoved : CompositePresentationEvent<HudMenuMovedEventArgs>
	{
	}

	public class ShowdownSeatViewMoved : CompositePresentationEvent<ShowdownSeatViewMovedEventArgs>
	{
	}

	public class ShowdownBoardViewMoved : CompositePresentationEvent<ShowdownBoardViewMovedEventArgs>
	{
	}

	/// <summary>
	/// Announces a hand identified by game number, room and table window, with the side software
	/// value that DynamicHandData carries.
	/// </summary>
	public class DynamicNewHandReceived : CompositePresentationEvent<DynamicHandData>
	{
	}

	/// <summary>
	/// Delta is the move as a System.Windows Point; the other three moved-event payloads use the
	/// same shape.
	/// </summary>
	public class StatPageItemMovedInHudEventArgs
	{
		public StatPageItemViewLogical StatPageItemViewLogical;
		public Point Delta;
	}

	public class HudMenuMovedEventArgs
	{
		public HudMenuLogical HudMenuLogical;
		public Point Delta;
	}

	public class ShowdownSeatViewMovedEventArgs
	{
		public ZenreVex.Hud.Controls.ShowdownHudSeatViewLogical ViewLogical;
		public Point Delta;
	}

	public class ShowdownBoardViewMovedEventArgs
	{
		public ZenreVex.Hud.Controls.ShowdownHudBoardViewLogical ViewLogical;
		public Point Delta;
	}

	/// <summary>
	/// All fields are set by the constructor; only SideSoftware is exposed through a property,
	/// which can also be reassigned later.
	/// </summary>
	public class DynamicHandData
	{
		private SideSoftware _sidesoftware;

		public long GameNumber;
		public Poker.Rooms Room;
		public IntPtr TableHwnd;

		public DynamicHandData(long gameNumber, Poker.Rooms room, IntPtr tableHwnd, SideSoftware sideSoftware)
		{
			GameNumber = gameNumber;
			Room = room;
			TableHwnd = tableHwnd;
			_sidesoftware = sideSoftware;
		}

		public SideSoftware SideSoftware
		{
			get { return _sidesoftware; }
			set { _sidesoftware = value; }
		}
	}

	public class HudModule 
	{
		/// <summary>
		/// The same FindTableHelper instance is registered as IFindTable and passed to HudManager,
		/// so both share one table finder.
		/// </summary>
		public void Initialize()
		{
			var findTable = new FindTableHelper();
			Workflow.RegisterInstance<IFindTable>(findTable);

			// Each service is constructed here and registered as one ready instance rather than as
			// a type.
			Workflow.RegisterInstance<TableByGamenumberProvider>(new TableByGamenumberProvider());

			Workflow.RegisterInstance<DeanonimManager>(new DeanonimManager());

			Workflow.RegisterInstance<ZoomTablesProvider>(new ZoomTablesProvider());

			Workflow.RegisterInstance<TablesPsdCache>(new TablesPsdCache());

			Workflow.RegisterInstance<HudProfileProxyProvider>(new HudProfileProxyProvider());

			var hudManager = new HudManager(findTable);
			Workflow.RegisterInstance<HudManager>(hudManager);
			// Off the thread that reports the closing, which may be the one the HUD lock waits for.
			Workflow.Get<HudBase.HudBaseController>().WindowClosed += hwnd => Task.Run(() => hudManager.OnTableClosed(hwnd));

			Workflow.RegisterInstance<RemoteTitleHelperPSOnce>(new RemoteTitleHelperPSOnce());
		}
	}
}
