/*
 * Keeps one table's HUD overlay as a set of logical child views, one StatPageItemViewLogical per
 * stat page item and player, and adds, trims or removes them as new HudData arrives. Update stores
 * the new snapshot next to the previous one. It then walks each player's dynamic display data,
 * passes changes on to OnDynamicDisplayDataChanged and the DisplayDataChangedEventAggregator,
 * hides views of folded players and, in the replayer, rebuilds views for players still in the
 * hand. Every view is placed by turning HudDeltaParams into a top-left margin against _hudArea,
 * and OnTableSizeChanged reuses those params to move views after a resize. Each method that
 * changes Children sets RequiresUpdate so the grid is redrawn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.Database;
using ZenreVex.Hud.Controls;
using ZenreVex.Hud.Entities;
using ZenreVex.Hud.Helpers;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    public partial class HudViewLogical : GridLogical
    {
        /// <summary>
        /// Source of player statistics in normal (non table stats) mode. It is also used directly
        /// when dynamic data lets new items appear mid-hand.
        /// </summary>
        readonly IPlayerStatisticsDataProvider _statisticsDataProvider;
        readonly PlayerNotesProvider _playerNotesProvider;
        /// <summary>
        /// Per-table statistics cache, keyed by table window handle and zoom flag and then searched
        /// by nickname; read only when a player is in table stats mode.
        /// </summary>
        readonly TablesPsdCache _tablesPsdCache;

        /// <summary>
        /// Receives a player's dynamic display data each time Update finds that it changed from the
        /// previous snapshot.
        /// </summary>
        public DisplayDataChangedEventAggregator DisplayDataChangedEventAggregator;
        public PlayerStacksizeDataChangedEventAggregator PlayerStacksizeDataChangedEventAggregator;

        /// <summary>
        /// Seat rotation passed with the table size to SeatNmbHelper.Offset in AddStatPageItem; the
        /// rotated seat, not the raw seat, picks the HUD position.
        /// </summary>
        public int Offset;

        /// <summary>
        /// Shared by reference with every StatisticsViewData built here.
        /// </summary>
        readonly List<NoteGroup> _noteGroups;
        /// <summary>
        /// Base view context for the table; it is cloned per player when no existing view already
        /// carries a context for that player.
        /// </summary>
        readonly StatisticsViewContext _viewContext;

        /// <summary>
        /// Snapshot that was current before the latest Update, used to tell whether a player's
        /// dynamic data actually changed.
        /// </summary>
        HudData _prevHudData;
        HudData _hudData;
        /// <summary>
        /// Supplies the prescaled client size and gaps for positioning; when it is null,
        /// AddStatPageItem logs a warning and adds nothing.
        /// </summary>
        readonly HudTableArea _hudArea;
        readonly SessionAdvanced _session;
        readonly PreflopChartsDetectionManager _preflopChartsDetectionManager;

        /// <summary>
        /// Runs the constructor on a task from Task.Factory.StartNew and awaits it, so callers get
        /// a finished instance asynchronously.
        /// </summary>
        public static async System.Threading.Tasks.Task<HudViewLogical> InitAsync(HudData hudData, HudTableArea hudArea, ISwitchProfileDialogObserver iSwitchProfileDialogObserver)
        {
            return await System.Threading.Tasks.Task<HudViewLogical>.Factory.StartNew(() => new HudViewLogical(hudData, hudArea, iSwitchProfileDialogObserver));
        }

        /// <summary>
        /// Applies a new HudData snapshot: dynamic data changes, fold hiding, replayer re-adding,
        /// then stack size notifications and a debug dump, in that order.
        /// </summary>
        public void Update(HudData hudData)
        {
            if (hudData == null)
            {
                throw new ArgumentNullException(nameof(hudData));
            }

            _session.EnterMethod("HudViewLogical.Update");

            try
            {
                // The old snapshot must be saved before it is overwritten, because the comparison
                // below reads the earlier player data from _prevHudData.
                _prevHudData = _hudData;
                _hudData = hudData;

                hudData.LogPlayerDynamicDisplayDatas(_session);

                foreach (var displayData in hudData.PlayerDynamicDisplayDatas)
                {
                    // The player on the preferred seat counts as hero here; when that seat is
                    // empty the null-conditional leaves no hero.
                    bool hero = displayData.Player.Nickname == hudData.PlayerOnPrefferedSeat?.Nickname;
                    // A previous entry is looked up only when the earlier snapshot was past its
                    // initial hand state. Otherwise it stays null, and the player's data is
                    // treated as changed.
                    var prevDisplayData = !_prevHudData.IsInitialHandState
                        ? _prevHudData.PlayerDynamicDisplayDatas?.FirstOrDefault(x => Equals(x.Player, displayData.Player))
                        : null;
                    // Dynamic handling runs only with no restrictions applied and the dynamic HUD
                    // enabled. The views are adjusted first, then the change is published.
                    if (!_viewContext.IsRestrictionsApplied)
                    {
                        if (_viewContext.IsDynamicHudEnabled)
                        {
                            //dynamic
                            if (prevDisplayData == null || !displayData.Equals(prevDisplayData))
                            {
                                OnDynamicDisplayDataChanged(displayData);
                                DisplayDataChangedEventAggregator.Publish(displayData);
                            }
                        }
                    }

                    if (!_viewContext.IsStatisticsProhibited)
                    {
                        // Fold hiding applies to hands that are neither live nor live-unverified,
                        // or to any hand that has a hero.
                        if ((!_hudData.Hand.IsLive && !_hudData.Hand.IsLiveUnverified)
                            || _hudData.Hand.HasHero)
                        {
                            // Hides on either a folded player with HideHudIfFolded set, or a
                            // folded hero with HideHudIfHeroFolded set, but the second case never
                            // applies in the replayer.
                            if ((displayData.IsFolded && ConfigHudGeneral.I.HideHudIfFolded)
                                || (displayData.IsHeroFolded && ConfigHudGeneral.I.HideHudIfHeroFolded
                                && !_viewContext.IsReplayer))
                            {
                                // ToList takes a snapshot first, so Children can be changed safely
                                // inside the loop below.
                                var leftoversStatPageItems = Children.OfType<StatPageItemViewLogical>().Where(x => (x.Player.Equals(displayData.Player))).ToList();

                                foreach (var statPageItem in leftoversStatPageItems)
                                {
                                    // Stats tables that still have cells to show after a fold are
                                    // trimmed in place instead of removed.
                                    if (statPageItem.FirstChild is StatsTableViewLogical statsTableView)
                                    {
                                        if (statsTableView.HasCellsToShowAfterFold())
                                        {
                                            statsTableView.OnPlayerFolded();
                                            continue;
                                        }
                                    }

                                    Children.Remove(statPageItem);
                                }

                                // Set whenever matching views existed, even when every one of them
                                // was only trimmed and none was removed.
                                if (leftoversStatPageItems.Count > 0)
                                {
                                    RequiresUpdate = true;
                                }
                            }
                        }
                    }

                    // In the replayer with HideHudIfFolded on, this block restores views for
                    // players who are not folded, for example after stepping back before their
                    // fold.
                    if (_viewContext.IsReplayer && !displayData.IsFolded && ConfigHudGeneral.I.HideHudIfFolded)
                    {
                        // Reuses the context of one of this player's existing views so its table
                        // stats mode carries over. Otherwise it clones the base context with the
                        // player and current mode.
                        var viewContext = FindViewContext(displayData.Player.Nickname) ?? _viewContext.Clone().WithPlayer(displayData.Player) .TableStatsMode(hudData.IsInTableStatsMode(displayData.Player.Nickname));

                        var statsViewData = GetStatisticsViewData(hudData.Hand.FindPlayer(displayData.Player.Nickname),hudData, viewContext.IsTableStatsMode);

                        // Walks every item on every popup stat page. The ToList keeps the set
                        // fixed while views are added.
                        foreach (var statPageItem in hudData.HudProfile.Popup.StatPages.SelectMany(x => x.StatPageItems).ToList())
                        {
                            // This block runs only in the replayer, so the second check below
                            // skips every hero item, including those allowed on hero.
                            if (hero)
                            {
                                if (!statPageItem.ShowOnHero())
                                {
                                    continue;
                                }

                                if (_viewContext.IsReplayer)
                                {
                                    continue;
                                }
                            }

                            if (viewContext.IsStatisticsProhibited)
                            {
                                if (!statPageItem.ShouldBeShownIfStatisticsProhibited)
                                {
                                    continue;
                                }
                            }

                            // Items with no display options pass straight through. At hand start
                            // only the start-of-hand rules are checked; later, both the initial
                            // and the dynamic rules must hit. A null content filter counts as 0.
                            if (statPageItem.DisplayOptions != null)
                            {
                                if (hudData.Hand.IsInInitialState)
                                {
                                    if (!DisplayOptionsHelper.HitsOnHandStart(_hudData.Hand, statsViewData.PlayerInHand,
                                        _hudData.PlayerOnPrefferedSeat, statPageItem.DisplayOptions,
                                        statsViewData.HandsCount, !statsViewData.IsReg, statsViewData.GameTypeStatData,
                                        statPageItem.ContentFilterId ?? 0))
                                    {
                                        continue;
                                    }
                                }
                                else
                                {
                                    if (!DisplayOptionsHelper.HitsInitialOptions(_hudData.Hand, statsViewData.PlayerInHand,
                                        _hudData.PlayerOnPrefferedSeat, statPageItem.DisplayOptions,
                                        statsViewData.HandsCount, !statsViewData.IsReg, statsViewData.GameTypeStatData,
                                        statPageItem.ContentFilterId ?? 0))
                                    {
                                        continue;
                                    }

                                    // The dynamic data is looked up again by nickname in the
                                    // current snapshot.
                                    if (!DisplayOptionsHelper.HitsDynamicOptions(statPageItem.DisplayOptions,
                                        hudData.PlayerDynamicDisplayDatas.FirstOrDefault(x => x.Player.Nickname == displayData.Player.Nickname)))
                                    {
                                        continue;
                                    }
                                }
                            }

                            // An existing view matches only the same StatPageItem instance (by
                            // reference) together with an equal player.
                            var existingView = Children.OfType<StatPageItemViewLogical>().FirstOrDefault(x =>
                                ReferenceEquals(x.StatPageItem, statPageItem) && Equals(x.Player, displayData.Player));

                            if (existingView == null)
                            {
                                AddStatPageItem(statPageItem, statsViewData.PlayerInHand, hudData, statsViewData, viewContext);
                                RequiresUpdate = true;
                            }
                            else
                            {
                                if (existingView.FirstChild is StatsTableViewLogical statsTableView)
                                {
                                    // A table that lost cells earlier because of a fold gets them
                                    // back through a rollback instead of being recreated.
                                    if (statsTableView.HasRemovedCellsDueToPlayerFold)
                                    {
                                        statsTableView.OnPlayerFoldRollback(displayData);
                                        continue;
                                    }
                                }
                            }
                        }
                    }


                }

                // Stack size notifications go out for every player in the hand, whatever happened
                // to the views above.
                foreach (var player in hudData.Hand.Players)
                {
                    PlayerStacksizeDataChangedEventAggregator.OnStacksizeDataChanged(player, hudData.Hand.Room);
                }

                // Returns at once unless the logging session is on.
                DumpVisibleViewInfo();
            }

            catch (Exception e)
            {
                // Exceptions are logged and swallowed. Because LeaveMethod sits after the catch,
                // the method is still closed in the log.
                LogSessions.Hud.LogExceptionUnique("in HudViewLogical.Update", e);
            }

            _session.LeaveMethod("HudViewLogical.Update");
        }

        /// <summary>
        /// Builds the data a stat page item view needs for one player. In normal mode it comes from
        /// the statistics provider by nickname and room; in table stats mode it comes from the
        /// table cache, or from an empty PlayerStatisticsData holding only the player when the
        /// cache has nothing.
        /// </summary>
        StatisticsViewData GetStatisticsViewData(PlayerInHand player, HudData hudData, bool isTableStating)
        {
            PlayerStatisticsData psd;
            NicknameRoom nr = player.Nickname.ToNicknameRoom(hudData.Hand.Room);
            if (!isTableStating)
            {
                psd = _statisticsDataProvider.GetPsd(nr);
            }
            else
            {
                psd = _tablesPsdCache.FindPsd(new TablePsdCacheId() { TableHwnd = hudData.TableHwnd, IsZoom = hudData.GameType.IsZoom}, player.Nickname);

                if (psd == null)
                {
                    psd = new PlayerStatisticsData { Player = player.Nickname.ToNicknameRoom(hudData.Hand.Room) };
                }
            }

            // Hands count and game type data are both read for the current hand's game type option
            // id.
            var statsViewData = new StatisticsViewData
            {
                Psd = psd,
                HandsCount = psd.GetHandsCount(hudData.Hand.GameTypeOption.Id),
                GameTypeStatData = psd.GetGameTypeDataFull(hudData.Hand.GameTypeOption.Id),
                CurrentHand = hudData.Hand,
                GameTypeOption = hudData.Hand.GameTypeOption,
                NoteGroups = _noteGroups,
                PlayerNotes = _playerNotesProvider.GetNotes(nr),
                FilterIdsWithNotes = _playerNotesProvider.GetNotes(nr).GetFilterIdsWithNotes(),
                PlayerInHand = player,
            };

            // Null when the snapshot has no dynamic data list or no entry for this nickname.
            statsViewData.PlayerDynamicDisplayData = hudData
                .PlayerDynamicDisplayDatas?.FirstOrDefault(x => x.Player.Nickname == player.Nickname);

            return statsViewData;
        }
        
        /// <summary>
        /// Creates and positions one view. It throws on a null item, player, hudData or hand, and
        /// it only logs and returns when _hudArea is missing.
        /// </summary>
        void AddStatPageItem(StatPageItem statPageItem, PlayerInHand player, HudData hudData,
            StatisticsViewData statsViewData, StatisticsViewContext viewContext)
        {
            if (statPageItem == null)
            {
                throw new ArgumentNullException(nameof(statPageItem));
            }

            if (player == null)
            {
                throw new ArgumentNullException(nameof(player));
            }

            if (hudData == null)
            {
                throw new ArgumentNullException(nameof(hudData));
            }

            if (hudData.Hand == null)
            {
                throw new ArgumentNullException(($"{nameof(hudData)}.{nameof(HudData.Hand)}"));
            }

            if (_hudArea == null)
            {
                LogSessions.Hud.LogWarning(
                    $"Failed to add statpageitem \"{statPageItem.Content}\" for player \"{player.Nickname}\"" +
                    $"(hand #{hudData.Hand.GameNumber}) because _hudArea (HudTableArea) is null in HudViewLogical.AddStatPageItem");
                return;
            }

            int offsetSeatNumber = SeatNmbHelper.Offset(player.SeatNmb, hudData.Hand.TableSize, Offset);
            // The second-to-last argument marks replayer use. The last is false for stat page
            // items, while the showdown views below pass true.
            var hudDeltaParams = new HudDeltaParams(hudData.Hand.Room,
                hudData.Hand.TableSize,
                hudData.GameType,
                offsetSeatNumber,
                statPageItem.IdInPage,
                _viewContext.IsReplayer, false);

            // Converts the params into a pixel offset inside the prescaled client area; the view
            // is then anchored top-left at that margin.
            var deltaPosition = HudDeltaHelper.GetPosition(hudDeltaParams, _hudArea.PrescaledClientAreaSize, _hudArea.PrescaledGapX,
                _hudArea.PrescaledGapY);

            var view = new StatPageItemViewLogical(statPageItem, statsViewData, viewContext, hudDeltaParams)
                .WithMargin(deltaPosition.X, deltaPosition.Y)
                .AlignTopLeft();

            AddLogicalChild(view);
        }

        /// <summary>
        /// Adds the last showdown's board and seat views. It returns when there are no seat infos
        /// or ShowLastShowdown is off.
        /// </summary>
        void AddShowdownHudInfo(ShowdownHudInfo showdownHudInfo, HudData hudData, HudTableArea hudArea)
        {
            if (showdownHudInfo.SeatInfos == null ||
                showdownHudInfo.SeatInfos.Count == 0)
                return;

            if (!ConfigHudGeneral.I.ShowLastShowdown)
                return;

            if (showdownHudInfo.Board != null)
            {
                // The board uses seat 0 and an empty item id, so its position comes only from
                // room, table size, game type and the showdown flag.
                var boardParams = new HudDeltaParams(hudData.Hand.Room,
                    hudData.Hand.TableSize,
                    hudData.GameType,
                    0,
                    Guid.Empty,
                    false, true);

                var boardDeltaPosition = HudDeltaHelper.GetPosition(boardParams, hudArea.PrescaledClientAreaSize, _hudArea.PrescaledGapX,
                    _hudArea.PrescaledGapY);

                var boardView = new ShowdownHudBoardViewLogical(showdownHudInfo.Board, _viewContext, boardParams);

                AddLogicalChild(boardView.WithMargin(boardDeltaPosition.X, boardDeltaPosition.Y)
                    .AlignTopLeft());
            }

            foreach (ShowdownSeatHudInfo seatHudInfo in showdownHudInfo.SeatInfos)
            { 
                // Rotates showdown seats by how far the configured hero sits from the preferred
                // seat. For example, hero on seat 5 with preferred seat 1 gives 4; with no
                // configured hero it is 0.
                int heroOffset = showdownHudInfo.Hand.HeroPlayerByConfig != null
                    ? showdownHudInfo.Hand.HeroPlayerByConfig.SeatNmb - ConfigRooms.I.GetPreferedSeat(hudData.Hand.TableSize, hudData.Hand.Room)
                    : 0;

                var hudDeltaParams = new HudDeltaParams(hudData.Hand.Room,
                    hudData.Hand.TableSize,
                    hudData.GameType,
                    SeatNmbHelper.Offset(seatHudInfo.SeatNmb, showdownHudInfo.Hand.TableSize, heroOffset),
                    Guid.Empty,
                    false, true);

                var deltaPosition = HudDeltaHelper.GetPosition(hudDeltaParams, hudArea.PrescaledClientAreaSize, _hudArea.PrescaledGapX,
                    _hudArea.PrescaledGapY);

                // Each seat view gets the raw seat number for its content, while its position uses
                // the rotated seat.
                var view = new ShowdownHudSeatViewLogical(seatHudInfo.SeatNmb, _viewContext, hudDeltaParams, seatHudInfo)
                    .WithMargin(deltaPosition.X, deltaPosition.Y)
                    .AlignTopLeft();

                AddLogicalChild(view);
            }
        }

        /// <summary>
        /// Throws on null info. When ShowLastShowdown is on, it adds the showdown views next to the
        /// existing children and asks for a redraw.
        /// </summary>
        public void HandleShowdownHudInfoChanged(ShowdownHudInfo info)
        {
            if (info == null) throw new ArgumentNullException(nameof(info));

            if (ConfigHudGeneral.I.ShowLastShowdown)
            {
                AddShowdownHudInfo(info, _hudData, _hudArea);
                RequiresUpdate = true;
            }
        }

        /// <summary>
        /// Reacts to one player's new dynamic data. It removes that player's views whose display
        /// options no longer hit, then adds items that may appear mid-hand. It does nothing for the
        /// preferred-seat player, when statistics are prohibited, or when the dynamic HUD is off.
        /// </summary>
        public void OnDynamicDisplayDataChanged(PlayerDynamicDisplayData displayData)
        {
            if (_hudData.PlayerOnPrefferedSeat?.Nickname == displayData.Player.Nickname)
            {
                return;
            }

            if (_viewContext.IsStatisticsProhibited)
            {
                return;
            }

            if (!_viewContext.IsDynamicHudEnabled)
            {
                return;
            }
            var viewContext = FindViewContext(displayData.Player.Nickname) ?? _viewContext.Clone().WithPlayer(displayData.Player)
                                .TableStatsMode(_hudData.IsInTableStatsMode(displayData.Player.Nickname));


            // Only views with display options can be removed here. The typed ToList snapshot lets
            // the ForEach below remove them from Children.
            var childrenToRemove = Children.OfType<StatPageItemViewLogical>().Where(x => Equals(x.Player, displayData.Player)
                && x.StatPageItem.DisplayOptions != null
                && !DisplayOptionsHelper.HitsDynamicOptions(x.StatPageItem.DisplayOptions, displayData)).ToList<FrameworkElementLogical>();

            childrenToRemove.ForEach(x =>
            {
                if (x.FirstChild is StatsTableViewLogical statsTableView && statsTableView.HasCellsToShowAfterFold())
                {
                    statsTableView.OnPlayerFolded();
                }
                else
                {
                    Children.Remove(x);
                    // Flagged as removed from the visual tree here, which the removal path in
                    // Update does not do.
                    x.IsRemovedFromVisualTree = true;
                }
            });

            if (childrenToRemove.Count > 0)
            {
                RequiresUpdate = true;
            }

            var playerInHand = _hudData.Hand.FindPlayer(displayData.Player.Nickname);

            // The configured hero still loses views above but never gets new ones added here.
            if(_hudData.Hand.HeroPlayerByConfig != null && ReferenceEquals(_hudData.Hand.HeroPlayerByConfig, playerInHand))
            {
                return;
            }

            // When no statistics exist, the hands count falls back to 0 and the game type data
            // stays null.
            var possiblePsd = _statisticsDataProvider.GetPsd(displayData.Player);

            var handsCount = possiblePsd?.GetHandsCount(_hudData.Hand.GameTypeOption.Id) ?? 0;
            var gameTypeStatData = possiblePsd?.GetGameTypeDataFull(_hudData.Hand.GameTypeOption.Id);

            var statPageItemsToAdd = _hudData.HudProfile.Popup.StatPages.SelectMany(x => x.StatPageItems);

            foreach (var statPageItem in statPageItemsToAdd)
            {
                if (statPageItem.DisplayOptions != null)
                {
                    // An item with options is considered only if it can miss at hand start but hit
                    // on an action. In the replayer it is also considered when it hides on fold,
                    // or when the global hide-if-folded is on and the player is still in.
                    if (!statPageItem.DisplayOptions.CanMissOnStartButHitOnAction()
                        && !(_viewContext.IsReplayer && (statPageItem.DisplayOptions.HideWhenPlayerFolded
                            || (ConfigHudGeneral.I.HideHudIfFolded && !displayData.IsFolded))))
                    {
                        continue;
                    }

                    if (!DisplayOptionsHelper.HitsDynamicOptions(statPageItem.DisplayOptions, displayData)
                        || !DisplayOptionsHelper.HitsInitialOptions(_hudData.Hand, playerInHand, _hudData.PlayerOnPrefferedSeat, statPageItem.DisplayOptions,
                            handsCount, !playerInHand.IsReg, gameTypeStatData,
                            statPageItem.ContentFilterId ?? 0))
                    {
                        continue;
                    }
                }
                else if (!_viewContext.IsReplayer || !ConfigHudGeneral.I.HideHudIfFolded || displayData.IsFolded)
                {
                    continue;
                }

                // Duplicates are detected by item id within the page plus player, not by item
                // reference as in Update.
                if (!Children.OfType<StatPageItemViewLogical>().Any(x => x.StatPageItem.IdInPage == statPageItem.IdInPage && Equals(x.Player, displayData.Player)))
                {
                    AddStatPageItem(statPageItem, playerInHand, _hudData, GetStatisticsViewData(playerInHand, _hudData, viewContext.IsTableStatsMode), viewContext);
                    RequiresUpdate = true;
                }
            }
        }

        /// <summary>
        /// Rebuilds every view of one player with statistics from the newly chosen source, keeping
        /// each view's own context. It does nothing when statistics are prohibited, when the player
        /// has no views, or when the player is not in the hand.
        /// </summary>
        public void HandleTableStatsModeSwitch(string nickname, bool isTableStatsActivated)
        {
            if (nickname == null) throw new ArgumentNullException(nameof(nickname));

            if (_viewContext.IsStatisticsProhibited)
            {
                return;
            }

            var statPageItemViews = Children.OfType<StatPageItemViewLogical>().Where(x => x.Player.Nickname == nickname).ToList();

            if (statPageItemViews.Count > 0)
            {
                var playerInHand = _hudData.Hand.FindPlayer(nickname);

                if (playerInHand == null)
                {
                    return;
                }

                foreach (var statPageItemView in statPageItemViews)
                {
                    RemoveLogicalChild(statPageItemView);
                    // Removal comes before the re-add, so no two views exist for the same item and
                    // player.
                    AddStatPageItem(statPageItemView.StatPageItem, playerInHand, _hudData, GetStatisticsViewData(playerInHand, _hudData, isTableStatsActivated), statPageItemView.Context);
                }

                RequiresUpdate = true;
            }
        }

        /// <summary>
        /// Searches only the direct children of each stat page item view and matches the stats
        /// table by reference; returns null when none is found.
        /// </summary>
        public StatsTableViewLogical FindStatsTableViewLogical(StatsTable statsTable)
        {
            return Children.OfType<StatPageItemViewLogical>().SelectMany(x => x.Children).OfType<StatsTableViewLogical>().FirstOrDefault(x => ReferenceEquals(x.StatTable, statsTable));
        }

        /// <summary>
        /// Recomputes margins for the new table area from the params each view was created with.
        /// Children that are neither stat page items nor menus are reset to a zero margin. Errors
        /// are logged and swallowed.
        /// </summary>
        public void OnTableSizeChanged(HudTableArea hudArea)
        {
            try
            {
                foreach (var frameworkElementLogical in Children)
                {
                    Point deltaPosition = new Point();

                    switch (frameworkElementLogical)
                    {
                        case StatPageItemViewLogical statPageItemView:
                            deltaPosition = HudDeltaHelper.GetPosition(statPageItemView.HudDeltaParams, hudArea.PrescaledClientAreaSize, hudArea.PrescaledGapX, hudArea.PrescaledGapY);
                            break;
                        case HudMenuLogical hudMenuLogical:
                            deltaPosition = HudDeltaHelper.GetPosition(hudMenuLogical.HudDeltaParams, hudArea.PrescaledClientAreaSize, hudArea.PrescaledGapX, hudArea.PrescaledGapY);
                            break;
                    }

                    frameworkElementLogical.Margin = new Thickness(deltaPosition.X, deltaPosition.Y, 0, 0);
                    // Copying the margin to the root view moves the rendered element as well as
                    // the logical one.
                    frameworkElementLogical.RootView.Margin = frameworkElementLogical.Margin;
                }
            }

            catch (Exception e)
            {
                LogSessions.Main.LogExceptionUnique("in HudViewLogical.OnTableSizeChanged", e);
            }
        }

        public override FrameworkElement GetRootView()
        {
            var rootView = base.GetRootView();
            // Snapping to device pixels keeps the HUD edges aligned to whole pixels after scaling.
            rootView.SnapsToDevicePixels = true;
            return rootView;
        }

        /// <summary>
        /// Returns the context of the first view found for the nickname, or null when the player
        /// has no views yet.
        /// </summary>
        StatisticsViewContext FindViewContext(string nickname)
        {
            var view = Children.OfType<StatPageItemViewLogical>().FirstOrDefault(x => x.Player.Nickname == nickname);

            return view?.Context;
        }

        /// <summary>
        /// Writes a debug dump: visible items grouped by nickname with their margin and content,
        /// and then, for each player in the hand, the cell text of their stats tables.
        /// </summary>
        void DumpVisibleViewInfo()
        {
            if (!_session.IsOn()) return;

            Dictionary<string, List<StatPageItemViewLogical>> playersDict = new Dictionary<string, List<StatPageItemViewLogical>>();

            foreach (var statPageItemView in Children.OfType<StatPageItemViewLogical>())
            {
                playersDict.AddOrAddToList(statPageItemView.Player.Nickname, statPageItemView);
            }

            InspectorViewerContext ivc = new InspectorViewerContext();

            foreach (var player in playersDict)
            {
                ivc.StartGroup(player.Key);

                foreach (var statPageItemView in player.Value)
                {
                    ivc.AppendKeyValue(statPageItemView.StatPageItem.IdInPage.ToString(), $"Position = {statPageItemView.Margin}, Content = {statPageItemView.StatPageItem.Content}");
                }
            }

            _session.LogCustomContext("Visible StatPageItems", LogEntryType.Text, ivc);

            _hudData.Hand.Players.ForEach(x =>
            {
                using (DataViewerContext dvc = new DataViewerContext())
                {
                    foreach (var statPageItemView in Children.OfType<StatPageItemViewLogical>().Where(y =>
                        y.Player.Nickname == x.Nickname && (y.StatPageItem.Content is StatsTable)))
                    {
                        dvc.AppendLine("*****" + statPageItemView.StatPageItem.IdInPage + "*******");
                        // The cast relies on a view whose content is a StatsTable having a
                        // StatsTableViewLogical as its first child.
                        dvc.AppendText(((StatsTableViewLogical)statPageItemView.FirstChild).GetCellsString());
                        dvc.AppendLine(" ");
                        dvc.AppendLine(" ");
                    }

                    _session.LogCustomContext("VisibleStatsTables[" + x.Nickname + "]", LogEntryType.Text, dvc);
                }
            });
        }
    }
}
