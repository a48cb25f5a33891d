/*
 * Builds the views of a statistics page and its items. StatPageViewLogical makes a StatsPagePanel
 * and adds children to it. StatPageItemViewLogical wraps one item in a border and adds a stats
 * table or notes child, chosen by the item's content, reading player data from StatisticsViewData.
 * In a HUD, dragging an item publishes StatPageItemMovedInHud with a delta given as a fraction of
 * the table client area. Other subscribed items with matching HudDeltaParams shift by the same
 * delta scaled to their own area. A left click opens the main statistics popup, and a double click
 * toggles table stats mode.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Hud;
using ZenreVex.Hud.Controls.StatPageItems;
using ZenreVex.Hud.Helpers;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using MaterialDalronexDesign;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ZenreVex.DataView
{
	public class StatPageViewLogical : FrameworkElementLogical
	{
		private static PreflopChartsDetectionManager preflopChartsDetectionManager;

		public string Header;

		public override FrameworkElement GetRootView()
		{
			return new StatsPagePanel();
		}

		public override void AddChild(FrameworkElement rootView, FrameworkElement child)
		{
			(rootView as StatsPagePanel).Children.Add(child);
		}

		/// <summary>
		/// Runs once, before the type is first used.
		/// </summary>
		static StatPageViewLogical()
		{
			preflopChartsDetectionManager = Workflow.Get<PreflopChartsDetectionManager>();
		}
	}

	public class StatPageItemViewLogical : BorderLogical, IDoubleClickObserver
	{
		public StatPageItem StatPageItem { get; set; }

		public StatisticsViewData Data { get; set; }
		public readonly StatisticsViewContext Context;
		public HudDeltaParams HudDeltaParams { get; set; }

		public int SeatNmbInHud { get; set; }

		public NicknameRoom Player { get; set; }

		public StatPageItemViewLogical(StatPageItem statPageItem, StatisticsViewData data, StatisticsViewContext context, HudDeltaParams hudDeltaParams)
		{
			StatPageItem = statPageItem;
			Data = data;
			Context = context;
			HudDeltaParams = hudDeltaParams;
			Player = data.Player;
			// Content of any other type gets no child view.
			if (statPageItem.Content is StatsTable statsTable)
			{
				AddLogicalChild(new StatsTableViewLogical(statsTable, data, context));
			}
			else if (statPageItem.Content is NotesContainer)
			{
				AddLogicalChild(new NotesContainerViewLogical(data));
			}
			// Only top-level HUD items follow moves published by other items; items inside an
			// inner popup do not.
			if (context.IsHud && !context.IsInnerPopup)
			{
				Workflow.EventAggregator.GetEvent<StatPageItemMovedInHud>().Subscribe(OnStatPageItemMoved);
			}
		}

		public override FrameworkElement GetRootView()
		{
			FrameworkElement frameworkElement = UpdateView(new BorderlessEmptyBorder());
			if (Context.IsHud)
			{
				if (!Context.IsInnerPopup)
				{
					HudMovingHelper.BindToMovingEvents(frameworkElement, OnStatPageItemMoved);
				}
				frameworkElement.MouseLeftButtonDown += FrameworkElement_MouseLeftButtonDown;
				((Border)frameworkElement).Background = "#01000000".ToBrush();
				// The light blue outline marks a player shown in table stats mode, except on
				// anonymous tables or the hero's own HUD.
				if (Context.IsTableStatsMode && !Context.IsAnonimousTable && !Context.IsHudOnHero)
				{
					((Border)frameworkElement).BorderThickness = new Thickness(1.0);
					((Border)frameworkElement).BorderBrush = Brushes.LightBlue;
					((Border)frameworkElement).CornerRadius = new CornerRadius(2.0);
				}
			}
			if (!Context.IsReplayer && !Context.IsAnonimousTable && Context.IsHud && !Context.IsStatisticsProhibited)
			{
				DoubleClickHelper.SetByRightClick(frameworkElement, true);
				DoubleClickHelper.SetDoubleClickObserver(frameworkElement, this);
			}
			return frameworkElement;
		}

		/// <summary>
		/// Handles a move published by another item and repeats it on this item's root view.
		/// </summary>
		private void OnStatPageItemMoved(StatPageItemMovedInHudEventArgs e, FrameworkElement hudStatPageItemViewControl)
		{
			Rect? hudRect = null;
			if (Context.TableHudManager != null)
			{
				hudRect = Context.TableHudManager.GetTableClientArea();
			}
			if (!hudRect.HasValue)
			{
				return;
			}
			Size prescaledClientAreaSize = HudScaleHelper.GetHudTableArea(hudRect.Value).PrescaledClientAreaSize;
			// The item that published the event has already moved under the mouse.
			if (e.StatPageItemViewLogical == this)
			{
				return;
			}
			HudDeltaParams hudDeltaParams = e.StatPageItemViewLogical.HudDeltaParams;
			// Only items that belong to the same HUD layout move together.
			if (!hudDeltaParams.EqualsIgnoringIsReplayer(HudDeltaParams))
			{
				return;
			}
			// Goes on when HUD sync with the real game is on, or when both items have the same
			// IsReplayer flag. A replayer item and a live item stay apart when sync is off.
			if (!(ConfigReplayer.I.SynscronizeHUDWithRealGame || !(Context.IsReplayer != e.StatPageItemViewLogical.Context.IsReplayer)))
			{
				return;
			}
			// With a prescaled width of 800 and Delta.X of 0.05, the margin shifts 40 units to the
			// right.
			hudStatPageItemViewControl.ShiftMargin(prescaledClientAreaSize.Width * e.Delta.X, prescaledClientAreaSize.Height * e.Delta.Y);
			TableHudManager tableHudManager = Context.TableHudManager;
		}

		/// <summary>
		/// Drag handler: turns the pixel delta into a fraction of the table area, keeps the item
		/// inside its parent grid, and publishes the result.
		/// </summary>
		private void OnStatPageItemMoved(object sender, MovingHelper.MovedEventArgs e)
		{
			try
			{
				Border border = (Border)sender;
				FrameworkElement frameworkElement = (FrameworkElement)border.Child;
				Rect? tableHudArea = Context.TableHudManager?.GetTableClientArea();
				Grid grid = border.FindParent<Grid>();
				if (tableHudArea.HasValue && grid != null)
				{
					HudTableArea hudTableArea = HudScaleHelper.GetHudTableArea(tableHudArea.Value);
					Size prescaledClientAreaSize = hudTableArea.PrescaledClientAreaSize;
					Point point = HudMovingHelper.GetDeltaRelativeSize(hudTableArea.PrescaledClientArea, e.Delta);
					// Measures the content inside a ClippingBorder rather than the clipping
					// wrapper itself.
					frameworkElement = (frameworkElement as ClippingBorder)?.Child as FrameworkElement ?? frameworkElement;
					// Example: grid width 500, item width 100, left margin 420: 520 > 499, so left
					// becomes min(398, 420) = 398. The correction of -22 is divided by the
					// prescaled width and added to the delta, so the published delta matches the
					// move actually made.
					if (border.Margin.Left < 0.0 || border.Margin.Top < 0.0 || border.Margin.Left + frameworkElement.ActualWidth > grid.ActualWidth - 1.0 || border.Margin.Top + frameworkElement.ActualHeight > grid.ActualHeight - 1.0)
					{
						Thickness margin = border.Margin;
						border.Margin = new Thickness(Math.Min(grid.ActualWidth - frameworkElement.ActualWidth - 2.0, Math.Max(0.0, border.Margin.Left)), Math.Min(grid.ActualHeight - frameworkElement.ActualHeight - 2.0, Math.Max(0.0, border.Margin.Top)), 0.0, 0.0);
						point = point.Shift((border.Margin.Left - margin.Left) / prescaledClientAreaSize.Width, (border.Margin.Top - margin.Top) / prescaledClientAreaSize.Height);
					}
					Workflow.EventAggregator.GetEvent<StatPageItemMovedInHud>().Publish(new StatPageItemMovedInHudEventArgs
					{
						StatPageItemViewLogical = this,
						Delta = point
					});
				}
			}
			catch (Exception ex)
			{
				// Errors are logged and not rethrown, so a failed move does not end the drag.
				LogSessions.Hud.LogExceptionUnique("in OnStatPageItemMoved", ex);
			}
		}

		/// <summary>
		/// Event aggregator callback; does nothing until the root view exists.
		/// </summary>
		private void OnStatPageItemMoved(StatPageItemMovedInHudEventArgs obj)
		{
			if (base.RootView != null)
			{
				OnStatPageItemMoved(obj, base.RootView);
			}
		}

		private void FrameworkElement_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// The new context copies the restriction and mode flags. It passes this player's
			// statistics only in table stats mode.
			if (!ConfigHudGeneral.I.DisablePopups && !Context.IsStatisticsProhibited)
			{
				NicknameRoom player = Player;
				StatisticsPopupService.ShowMainPopup(player.Nickname, player.Room, Data.GameTypeOption, new StatisticsViewContext
				{
					IsRestrictionsApplied = Context.IsRestrictionsApplied,
					IsPreflopChartsRestricted = Context.IsPreflopChartsRestricted,
					IsTableStatsMode = Context.IsTableStatsMode,
					IsAnonimousTable = Context.IsAnonimousTable,
					IsLive = Context.IsLive,
					TablePsd = (Context.IsTableStatsMode ? Data.Psd : null)
				});
			}
		}

		public void OnDoubleClick()
		{
			// Zoom hands are left out. The flag is flipped first, so the manager receives the new
			// value.
			if (!Context.TableHudManager.CurrentHudData.Hand.IsZoom && !Context.IsStatisticsProhibited)
			{
				Context.TableStatsMode(!Context.IsTableStatsMode);
				Context.TableHudManager.HandleTableStatsModeSwitch(Player.Nickname, Context.IsTableStatsMode);
			}
		}

		public override string ToString()
		{
			return $"{Player.Nickname}: {StatPageItem.Content?.GetType().Name}";
		}
	}

	/// <summary>
	/// Per-player data read by the page and item views.
	/// </summary>
	public class StatisticsViewData : ICloneable<StatisticsViewData>
	{
		public PlayerStatisticsData Psd;

		public int HandsCount;

		public GameTypeOption GameTypeOption;

		public GameTypeStatData GameTypeStatData;

		public List<NoteGroup> NoteGroups;

		public Hand CurrentHand;

		public PlayerInHand PlayerInHand;

		public PlayerNotes PlayerNotes;

		public StatData StatData;

		public HashSet<int> FilterIdsWithNotes;

		public PlayerDynamicDisplayData PlayerDynamicDisplayData;

		private bool? isReg;

		public bool IsReg
		{
			get
			{
				// Worked out on first read and cached, so later changes to the hand or player do
				// not change the result. A non-dynamic current hand with a PlayerInHand gives that
				// player's flag; any other case asks IRegHelper.
				if (!isReg.HasValue)
				{
					isReg = ((CurrentHand != null && !CurrentHand.IsDynamic && PlayerInHand != null) ? PlayerInHand?.IsReg : new bool?(Workflow.Get<IRegHelper>().IsReg(Nickname, Player.Room, GameTypeOption)));
				}
				return isReg.Value;
			}
		}

		/// <summary>
		/// Without statistics this gives the default NicknameRoom, and Nickname is null.
		/// </summary>
		public NicknameRoom Player => Psd?.Player ?? default(NicknameRoom);

		public string Nickname => Psd?.Player.Nickname;

		/// <summary>
		/// Copies references, not the objects. PlayerInHand, FilterIdsWithNotes,
		/// PlayerDynamicDisplayData and the cached reg flag are not carried over.
		/// </summary>
		public StatisticsViewData Clone()
		{
			return new StatisticsViewData
			{
				Psd = Psd,
				HandsCount = HandsCount,
				GameTypeOption = GameTypeOption,
				GameTypeStatData = GameTypeStatData,
				NoteGroups = NoteGroups,
				CurrentHand = CurrentHand,
				PlayerNotes = PlayerNotes,
				StatData = StatData
			};
		}

		/// <summary>
		/// Changes this instance and returns it for chaining. Clone first to keep the original.
		/// </summary>
		public StatisticsViewData WithStatData(StatData statData)
		{
			StatData = statData;
			return this;
		}
	}
}
