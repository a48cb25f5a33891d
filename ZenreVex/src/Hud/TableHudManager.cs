/*
 * Keeps one table's HUD in step with hands arriving from two sources: live dynamic messages and
 * auto-imported hand histories. HandleDynamicMsg parses a message with a per-side-software
 * HandFromMessageManager, then HandleDynamicHand filters it by message order, fold, sit-out and
 * hero-turn rules before building HudData and calling CreateHud, UpdateHudForNewHand or
 * UpdateHudForHand. CreateHud gates HUD creation on stake limits and window geometry, then builds
 * a HudViewLogical and a TableHudViewManager that later updates reuse. Most entry points serialize
 * on _sync and block until the UI dispatcher finishes each view change, while Dispose sets
 * _disposed so later calls become no-ops.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using ClientServerCommon;
using Common;
using Gurock.SmartInspect;
using CalsaLia;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.Hud.Entities;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using LicenseInfoAnswer = CalsaLia.LicenseInfoAnswer;
using IGrowl = CalsaLia.IGrowl;
using IPresentationService = ZenreVex.Common.IPresentationService;
using ZenreVex.Model;

namespace ZenreVex.Hud
{
    public class TableHudManager: ISwitchProfileDialogObserver, IDisposable
    {
        /// <summary>
        /// hwnd
        /// </summary>
        public IntPtr TableHwnd { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Room of the table; GetHandFromMessageProvider reads it when it creates a parser, so a
        /// parser already cached keeps the room it was built with.
        /// </summary>
        public Rooms Room { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Snapshot currently shown by the HUD; it is replaced by CreateHud, UpdateHudForNewHand
        /// and UpdateHudForHand, and modified in place by the showdown and table-stats-mode
        /// handlers.
        /// </summary>
        public HudData CurrentHudData { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        /// <summary>
        /// Blocker of ui-hud
        /// </summary>
        private readonly object _sync = new object();

        /// <summary>
        /// Sequence of the message in the correct order processed
        /// </summary>
        private int _lastProcessedMessageIndex = 0;

        /// <summary>
        /// Gamenumber last processed hand
        /// </summary>
        private long _lastProcessedGamenumber = 0;

        /// <summary>
        /// Not read or written by any method in this class.
        /// </summary>
        public FrameworkElement HudView;

        public Grid RootGrid;
        private readonly IRegHelper _regHelper;
        private readonly TableDynamicHandsFlow _dynamicHandsFlow;
        private readonly TablesPsdCache _tablesPsdCache;
        /// <summary>
        /// Set when CreateHud refuses a table for exceeding the stake limits; no method in this
        /// class reads it.
        /// </summary>
        private bool _tableTitleVerificationFailed = false;
        /// <summary>
        /// Logical HUD model for the current hand; replaced on each new hand and updated in place
        /// within a hand.
        /// </summary>
        private HudViewLogical _hudViewLogical = null;
        /// <summary>
        /// Created once, in CreateHud, and reused for every later hand until Dispose.
        /// </summary>
        private TableHudViewManager _tableHudViewManager = null;
        private bool _disposed = false;

        public bool IsReplayer;
        public bool IsHudCreated;
        /// <summary>
        /// Nicknames of players whose table-stats mode is on; builders always get a copy so later
        /// switches don't change HudData already built.
        /// </summary>
        private List<string> _statsmodePlayerList = new List<string>();

        /// <summary>
        /// One parser per side software, created on first use; guarded by locking the dictionary
        /// itself rather than _sync.
        /// </summary>
        private readonly Dictionary<SideSoftware, HandFromMessageManager> _handFromMessageManagersBySidesoftware = new Dictionary<SideSoftware, HandFromMessageManager>();

        public SessionAdvanced Log;
        /// <summary>
        /// Highest game number shown from an auto-imported hand; tracked apart from
        /// _lastProcessedGamenumber, so dynamic hands never advance it.
        /// </summary>
        private long? _lastFrontedGameNumber;

        public TableHudManager(IntPtr tableHwnd, Rooms room, bool isReplayer)
        {
            TableHwnd = tableHwnd;
            Room = room;
            IsReplayer = isReplayer;
            // Each table window gets its own log session, which Dispose removes.
            Log = LogSessions.GetTableSession(tableHwnd);
            _regHelper = Workflow.Get<IRegHelper>();
            _tablesPsdCache = Workflow.Get<TablesPsdCache>();
            // The dynamic-hands flow is per table and remembers the current game and whether the
            // hero has folded in it.
            _dynamicHandsFlow = new TableDynamicHandsFlow();
        }

        #region from old flow

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HandleDynamicMsg(DynamicMessagesSequence msg)
        {
            // The PreDispose and _disposed checks are repeated inside HandleDynamicHand, so a
            // dispose that starts during parsing still stops the HUD update.
            if (App._DisposeState == DisposeState.PreDispose)
                return;

            if (_disposed)
                return;

            ZenreVex.ParseAndProcess.Hand handParsed = null;
            Log.EnterMethod(string.Format("TableHudManager.HandleDynamicMsg {0}", msg.IndexString));
            var sw = Stopwatch.StartNew();
            try
            {
                handParsed = GetHandFromMessageProvider(msg.SideSoftware).GetHand(msg);
                // If Process throws, handParsed is already set, so the hand still reaches
                // HandleDynamicHand after the exception is logged; only a failure in GetHand
                // leaves it null.
                handParsed.Process(_regHelper);
            }
            catch (Exception e)
            {
                Log.LogException("Exception in THM.HandleDynamicMsg", e);
            }

            if (handParsed != null)
            {
                HandleDynamicHand(handParsed);
            }
            else
            {
                Log.LogError("hand in null in THM.HandleDynamicMsg");
            }

            sw.Stop();
            Log.LeaveMethod(string.Format("TableHudManager.HandleDynamicMsg {0} {1}ms", msg.IndexString, sw.ElapsedMilliseconds));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HandleDynamicHand(ZenreVex.ParseAndProcess.Hand hand)
        {

            if (App._DisposeState == DisposeState.PreDispose)
                return;

            try
            {
                lock (_sync)
                {
                    // The lock makes dynamic messages, auto-imports, stats-mode switches and
                    // Dispose run one at a time for this table.
                    Log.LogMessage("Enter THM.HandleDynamicHand.lock for #{0}", hand.DynamicMessage?.IndexOverall);

                    if (_disposed)
                        return;

                    if (!hand.IsLive && hand.DynamicMessage == null)
                    {
                        throw new ArgumentException("hand.DynamicMessage is null");
                    }

                    // Non-live hands must arrive in non-decreasing IndexOnTable order; e.g. with 5
                    // already processed, index 4 is dropped while another 5 passes.
                    if (!hand.IsLive && hand.DynamicMessage.IndexOnTable < _lastProcessedMessageIndex)
                    {
                        Log.LogWarning("Skipping messagesSequence because older sequence has been already processed\r\nmsg.IndexOnTable={0}\r\n_lastProcessedMessageIndex={1}\r\n{2}", hand.DynamicMessage.IndexOnTable, _lastProcessedMessageIndex, hand.DynamicMessage);
                        return;
                    }

                    // A live hand resets the index to 0, so the next non-live message is accepted
                    // whatever its index.
                    _lastProcessedMessageIndex = hand.IsLive ? 0 : hand.DynamicMessage?.IndexOnTable ?? 0;


                    // The leaver cache is refreshed before the fold and sit-out filters below, so
                    // it stays current even for hands that leave the HUD unchanged.
                    if (hand.IsAnonimousTable)
                    {
                        _tablesPsdCache.RemoveLeavedPlayers(TableHwnd, hand.Players.Select(x => x.Nickname).ToList());
                    }
                    else
                    {
                        _tablesPsdCache.CheckLeavedPlayers(TableHwnd, hand.Players.Select(x => x.Nickname).ToList());
                    }


                    // At zoom tables the HUD stops updating once the configured hero has folded.
                    if (hand.IsZoom && hand.HeroPlayerByConfig != null)
                    {
                        if (hand.HeroPlayerByConfig.IsFolded)
                            return;
                    }

                    // After the hero folds, later messages for the same game stop here, before
                    // OnDynamicHandReceived, so the flow keeps the state it had at the fold.
                    if (_dynamicHandsFlow.CurrentGameNumber == hand.GameNumber && _dynamicHandsFlow.IsHerosFoldHappened)
                        return;


                    _dynamicHandsFlow.OnDynamicHandReceived(hand);

                    // In this mode a hand only gets through when it is the hero's turn: the first
                    // player to act before any action, otherwise the next player after the last
                    // action.
                    if (ConfigHudGeneral.I.UpdateHudOnlyOnHerosAction)
                    {
                        if (hand.IsInInitialState && hand.FirstPlayerToAct != hand.HeroPlayerByConfig)
                            return;

                        if (!hand.IsInInitialState && hand.LastAction?.NextPlayerToAct != hand.HeroPlayerByConfig)
                            return;
                    }


                    // While the hero is sitting out, the HUD is left unchanged.
                    if (hand.HeroPlayerSitOuted != null)
                    {
                        return;
                    }


                    // The first message of a new game number rebuilds the HUD; later messages of
                    // the same game only update it.
                    if (hand.GameNumber != _lastProcessedGamenumber)
                    {
                        // A hand at its start, or not yet verified, is built with start-of-hand
                        // data; a game first seen mid-hand uses action data.
                        var hudData = hand.IsInInitialState || hand.IsLiveUnverified ? HudDataHelper.GetHudDataOnHandStart(hand, HandSources.Dynamic, hand.HeroPlayer, Log, _statsmodePlayerList.ToList()) : HudDataHelper.GetHudDataOnActionInHand(hand, HandSources.Dynamic, hand.HeroPlayer, Log, _statsmodePlayerList.ToList());
                        hudData.TableHudManager = this;
                        if (!IsHudCreated)
                        {
                            CreateHud(hudData);
                        }
                        else
                        {
                            UpdateHudForNewHand(hudData);
                        }
                        // The game number is recorded even if CreateHud returned without a HUD;
                        // later messages of this game then reach UpdateHudForHand, which returns
                        // while IsHudCreated is false, and the next game tries creation again.
                        _lastProcessedGamenumber = hand.GameNumber;
                    }
                    else
                    {
                        // Unverified live hands don't update a HUD mid-game.
                        if (!hand.IsLiveUnverified)
                        {
                            var hudData = HudDataHelper.GetHudDataOnActionInHand(hand, HandSources.Dynamic, hand.HeroPlayer, Log, _statsmodePlayerList.ToList());
                            if (hudData != null)
                            {
                                hudData.TableHudManager = this;
                                UpdateHudForHand(hudData);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.LogException("in TableHudManager.HandleDynamicHand", ex);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnHandAutoImported(ZenreVex.ParseAndProcess.Hand hand)
        {
            Log.EnterMethod("TableHudManager.OnHandAutoImported");

            lock (_sync)
            {
                // The log session is renamed after the table, except in the replayer.
                if (Log.Name != hand.TableName && !string.IsNullOrWhiteSpace(hand.TableName) && !IsReplayer)
                    Log.Name = hand.TableName;

                // A hand older than one already shown is ignored; an equal game number still
                // refreshes the HUD.
                if (_lastFrontedGameNumber != null && _lastFrontedGameNumber > hand.GameNumber)
                {
                    Log.LogMessage("Skipping updating hud for auto imported hand #{0} because HUD at this table has been updated for hand with bigger gamenumber #{1}", hand.GameNumber, _lastFrontedGameNumber);
                    Log.LeaveMethod("TableHudManager.OnHandAutoImported");
                    return;
                }

                Log.LogMessage("Entered lock in OnHandAutoImported hand#{0}", hand.GameNumber);
                if (_disposed)
                {
                    Log.LeaveMethod("TableHudManager.OnHandAutoImported");
                    return;
                }

                var hudData = HudDataHelper.GetHudDataOnHandStart(hand, HandSources.AutoImport, hand.HeroPlayer, Log, _statsmodePlayerList.ToList());
                if (hudData == null)       //если хиро не найден
                {
                    Log.LeaveMethod("TableHudManager.OnHandAutoImported");
                    return;
                }

                hudData.TableHudManager = this;

                if (hudData.Hand.IsAnonimousTable)
                {
                    _tablesPsdCache.RemoveLeavedPlayers(TableHwnd, hand.Players.Select(x => x.Nickname).ToList());
                }
                else
                {
                    _tablesPsdCache.CheckLeavedPlayers(TableHwnd, hand.Players.Select(x => x.Nickname).ToList());
                }

                // Unlike the dynamic path, every accepted imported hand is treated as a new hand,
                // even if its game number is already shown.
                if (!IsHudCreated)
                {
                    CreateHud(hudData);
                }
                else
                {
                    UpdateHudForNewHand(hudData);
                }

                // Recorded only after the HUD call returns, and also when CreateHud refused the
                // table.
                _lastFrontedGameNumber = hand.GameNumber;
            }

            Log.LeaveMethod("TableHudManager.OnHandAutoImported");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HandleNewShowdownInfo(ShowdownHudInfo info)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            Log.EnterMethod("TableHudManager.HandleNewShowdownInfo");

            // Showdown info that arrives before any HUD exists is dropped; otherwise it is kept in
            // CurrentHudData so UpdateHudForNewHand can carry it over.
            if (_hudViewLogical != null)
            {
                _hudViewLogical.HandleShowdownHudInfoChanged(info);
                CurrentHudData.ShowdownHudInfo = info;
                // The HUD is redrawn only when the logical view reports that the new info changed
                // it.
                if (_hudViewLogical.RequiresUpdate)
                    UpdateHudForHand(CurrentHudData);
            }

            Log.LeaveMethod("TableHudManager.HandleNewShowdownInfo");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HandleTableStatsModeSwitch(string nickname, bool isTableStatsModeActivated)
        {
            // Returns at once; the work runs on a pool thread so the caller isn't blocked by the
            // lock or the UI wait.
            Task.Run(() =>
            {
                lock (_sync)
                {
                    // Adding an existing nickname or removing an absent one leaves the list as it
                    // was.
                    if (isTableStatsModeActivated)
                        _statsmodePlayerList.AddIfNotContains(nickname);
                    else
                        _statsmodePlayerList.RemoveIfExists(nickname);

                    CurrentHudData.PlayersInTableStatsMode = _statsmodePlayerList.ToList();

                    _hudViewLogical?.HandleTableStatsModeSwitch(nickname, isTableStatsModeActivated);


                    // The parameterless overload reads CurrentHudData when the dispatcher runs the
                    // update, and _sync stays held until the UI update finishes.
                    DispatcherHelper.Invoke(() => { _tableHudViewManager.OnHandUpdate(_HandleAutoShowdownIndicatIfNedeed); }, DispatcherPriority.Normal).Wait();
                }
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CreateHud(HudData hudData)
        {
            if (App._DisposeState == DisposeState.PreDispose)
                return;

            if (hudData.Hand.TableName != null && hudData.Hand.TableName != Log.Name)
                Log.Name = hudData.Hand.TableName;

            Log.EnterMethod("TableHudManager.CreateHud {0}", hudData.Hand.DynamicMessage?.IndexString);
            Log.IncCounter("CreateHud calls");

            try
            {
                // The stake check is skipped for the PokerMaster room, while a trial is active,
                // and for replayer hands; everything else must fit the limits below.
                if (hudData.Hand.Room != Rooms.PokerMaster && !(LicenseProvider.TrialInfoAnswer != null && LicenseProvider.TrialInfoAnswer.TrialInfo(LicenseProvider.Decryptor).IsActive || hudData.HandSource == HandSources.Replayer))
                {
                    var hand = hudData.Hand;
                    var s = LicenseProvider.LicenseInfoAnswer?.SubscriptionInfo(LicenseProvider.Decryptor);
                    // A subscription counts only if active and not yet ended; its limits are
                    // compared with amounts times 100, so the limits are in cents.
                    if (s != null && s.IsActive && s.DateEnds > DateTime.Now)
                    {
                        // Tourneys are checked by buy-in, cash tables by big blind, with separate
                        // limits for limit and no-limit games.
                        if (hand.IsTourney)
                        {
                            if (hand.TournamentInfo.BuyIn * 100 > s.MaxBuyinInCents)
                            {
                                // The warning names the table by title when there is no
                                // hand-history text, otherwise by the history's first line.
                                Log.LogWarning("Out of stakes : " + (string.IsNullOrWhiteSpace(hand.HHString) ? hand.TableTitle : hand.HH.GetStrokes().FirstOrDefault()));
                                _tableTitleVerificationFailed = true;
                                return;
                            }
                        }
                        else if (!hand.IsLimit && hand.BBAmount * 100 > s.NlCashMaxBb)
                        {
                            Log.LogWarning("Out of stakes : " + (string.IsNullOrWhiteSpace(hand.HHString) ? hand.TableTitle : hand.HH.GetStrokes().FirstOrDefault()));
                            _tableTitleVerificationFailed = true;
                            return;
                        }
                        else if (hand.IsLimit && hand.BBAmount * 100 > s.LimCashMaxBb)
                        {
                            Log.LogWarning("Out of stakes : " + (string.IsNullOrWhiteSpace(hand.HHString) ? hand.TableTitle : hand.HH.GetStrokes().FirstOrDefault()));
                            _tableTitleVerificationFailed = true;
                            return;
                        }
                    }
                    else
                    {
                        // Without a valid subscription, fixed limits apply; e.g. a no-limit big
                        // blind of 0.50 gives 50 > 25, so the HUD is not created.
                        if (hand.IsTourney)
                        {
                            if (hand.TournamentInfo.BuyIn * 100 > 1300)
                            {
                                Log.LogWarning("Out of stakes : " + (string.IsNullOrWhiteSpace(hand.HHString) ? hand.TableTitle : hand.HHString));
                                _tableTitleVerificationFailed = true;
                                return;
                            }
                        }
                        else if (!hand.IsLimit && hand.BBAmount * 100 > 25)
                        {
                            Log.LogWarning("Out of stakes : " + (string.IsNullOrWhiteSpace(hand.HHString) ? hand.TableTitle : hand.HHString));
                            _tableTitleVerificationFailed = true;
                            return;
                        }
                        else if (hand.IsLimit && hand.BBAmount * 100 > 200)
                        {
                            Log.LogWarning("Out of stakes : " + (string.IsNullOrWhiteSpace(hand.HHString) ? hand.TableTitle : hand.HHString));
                            _tableTitleVerificationFailed = true;
                            return;
                        }
                    }
                }
                // No HUD is created while the window's client area can't be read.
                var rect = GetTableClientArea(hudData);
                if (rect == null)
                    return;

                HudTableArea hudTableArea = HudScaleHelper.GetHudTableArea(rect.Value);
                _hudViewLogical = new HudViewLogical(hudData, hudTableArea, this);
                _tableHudViewManager = new TableHudViewManager();
                // CurrentHudData is set before the UI work, so it holds this data even if view
                // creation fails and IsHudCreated stays false.
                CurrentHudData = hudData;

                // Blocks until the UI thread has built the view; IsHudCreated then reports whether
                // that succeeded.
                DispatcherHelper.Invoke(() =>
                {
                    try
                    {
                        _tableHudViewManager.Create(_hudViewLogical, hudData, Log);
                        IsHudCreated = true;
                    }
                    catch (Exception e)
                    {
                        Log.LogExceptionUnique("Failed to create HDD in  _tableHudViewManager.Create", e, null, Level.Warning);
                        IsHudCreated = false;
                    }
                }, DispatcherPriority.Normal).Wait();
            }
            finally
            {
                // Runs on every early return above as well, keeping the log's enter and leave
                // calls paired.
                Log.LeaveMethod("TableHudManager.CreateHud {0}", hudData.Hand.DynamicMessage?.IndexString);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateHudForNewHand(HudData hudData)
        {
            if (App._DisposeState == DisposeState.PreDispose)
                return;

            Log.IncCounter("UpdateHudForNewHand calls");

            // Does nothing until CreateHud has succeeded; the view manager built there is reused.
            if (!IsHudCreated)
                return;

            // The area is read again for each new hand, so a moved or resized table gets a
            // correctly placed HUD.
            var rect = GetTableClientArea(hudData);
            if (rect == null)
                return;

            HudTableArea hudTableArea = HudScaleHelper.GetHudTableArea(rect.Value);
            // Showdown info is carried over when it belongs to the game currently shown and that
            // hand is dynamic; e.g. info for game 42 shown on dynamic hand 42 passes to the new
            // data.
            if (CurrentHudData.ShowdownHudInfo!=null && CurrentHudData.Hand.GameNumber==CurrentHudData.ShowdownHudInfo.Hand.GameNumber && CurrentHudData.Hand.IsDynamic)
                hudData.ShowdownHudInfo = CurrentHudData.ShowdownHudInfo;
            CurrentHudData = hudData;
            _hudViewLogical = new HudViewLogical(hudData, hudTableArea,this);
            // The callback is bound to this hudData, so the view evaluates the same data that was
            // just passed to it.
            DispatcherHelper.Invoke(() => { _tableHudViewManager.OnNewHandReceived(_hudViewLogical, hudData, ()=>_HandleAutoShowdownIndicatIfNedeed(hudData)); }, DispatcherPriority.Normal).Wait();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateHudForHand(HudData hudData)
        {
            Log.IncCounter("UpdateHudForHand calls");

            if (!IsHudCreated)
                return;

            // Unlike UpdateHudForNewHand, the logical view is updated in place and the window area
            // is not read again.
            _hudViewLogical.Update(hudData);
            CurrentHudData = hudData;
            DispatcherHelper.Invoke(() => { _tableHudViewManager.OnHandUpdate(() => _HandleAutoShowdownIndicatIfNedeed(hudData)); }, DispatcherPriority.Normal).Wait();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool _HandleAutoShowdownIndicatIfNedeed()
        {
            return _HandleAutoShowdownIndicatIfNedeed(CurrentHudData);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool _HandleAutoShowdownIndicatIfNedeed(HudData hudData)
        {
            // The result is false in hero-action-only mode and for replayer hands; otherwise it is
            // true only for a dynamic hand of a game other than the flow's last hand whose last
            // action is not the hero's fold.
            if (ConfigHudGeneral.I.UpdateHudOnlyOnHerosAction)
                return false;
            // E.g. flow last hand 101 and a dynamic hand 100 not ending in the hero's fold give
            // true; with no last hand in the flow, null differs from any game number, so that test
            // passes too.
            if (_dynamicHandsFlow.GetLastHand()?.GameNumber != hudData.Hand.GameNumber && hudData.Hand.IsDynamic && !hudData.Hand.IsLastActionHerosFold())
                return hudData.HandSource != HandSources.Replayer;
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HandFromMessageManager GetHandFromMessageProvider(SideSoftware sideSoftware)
        {
            HandFromMessageManager handFromMessage;
            lock (_handFromMessageManagersBySidesoftware)
            {
                if (_handFromMessageManagersBySidesoftware.ContainsKey(sideSoftware))
                {
                    handFromMessage = _handFromMessageManagersBySidesoftware[sideSoftware];
                }
                else
                {
                    // The heroname provider, table-title helper and title verifier are all chosen
                    // from the table's Room.
                    handFromMessage = new HandFromMessageManager(Room, sideSoftware, HeronameProviderFactory.GetHeronameProvider(Room), TableTitleDataHelperFactory.GeTableTitleDataHelper(Room), VerifyTableTitleFactory.GetVerifyTableTitle(Room));
                    _handFromMessageManagersBySidesoftware.Add(sideSoftware, handFromMessage);
                }
            }

            return handFromMessage;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private Rect? GetTableClientArea(HudData hudData)
        {
            // Uses the window stored in hudData, not TableHwnd.
            var wr = WinApiHelper.GetClientArea(hudData.TableHwnd);
            if (wr == null)
            {
                LogSessions.GetSession(hudData.Hand.TableName ?? "UnknownTableName").LogWarning("Can't show hud for table because WinApiHelper.GetWindowArea returned null in TableHudController.CreateHud");
                return null;
            }
            if (hudData.HandSource == HandSources.Replayer)
            {
                // For the replayer, the window shadow margin is subtracted and the top adjusted by
                // -30; when a replayer hand is loaded, its replayer size replaces width and
                // height, keeping the left-top corner.
                wr = wr.Value.SubsctractMargin(MaterialDalronexDesign.MaterialWindow.ShadowMarginShift).ExtentTop(-30);
                if (hudData.ReplayerViewModel?.CurrentHand == null)
                    return wr;

                wr = new Rect(wr.Value.Left, wr.Value.Top, hudData.ReplayerViewModel.CurrentHand.ReplayerSize.Width, hudData.ReplayerViewModel.CurrentHand.ReplayerSize.Height);
            }
            return wr;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Rect? GetTableClientArea()
        {
            var wr = WinApiHelper.GetClientArea(TableHwnd);
            if (wr == null)
            {
                return null;
            }

            // In the replayer a client area under 30 high yields null, checked before the -30 top
            // adjustment; e.g. a height of 25 returns null.
            if (IsReplayer)
            {
                if (wr.Value.Height < 30)
                {
                    return null;
                }

                wr = wr.Value.SubsctractMargin(MaterialDalronexDesign.MaterialWindow.ShadowMarginShift).ExtentTop(-30);
                if (CurrentHudData?.ReplayerViewModel?.CurrentHand == null)
                    return wr;

                wr = new Rect(wr.Value.Left, wr.Value.Top, CurrentHudData.ReplayerViewModel.CurrentHand.ReplayerSize.Width, CurrentHudData.ReplayerViewModel.CurrentHand.ReplayerSize.Height);
            }
            return wr;
        }

        /// <summary> Without scale </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Rect? GetTablePrescaleClientArea()
        {
            var wr = GetTableClientArea();
            if (wr == null)
            {
                return null;
            }

            // Goes through the same scaling helper as HUD creation, but returns its prescaled
            // area.
            return HudScaleHelper.GetHudTableArea(wr.Value).PrescaledClientArea;
        }
        #endregion
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnProfileSwitched(GameTypeOption gameType, int profileId)
        {
            // The chosen profile is stored on the game type option and saved with the config
            // before the HUD is rebuilt.
            gameType.HudProfileId = profileId;

            ConfigGameTypes.I.RequiresProfilesDialog = true;
            ConfigGameTypes.I.Save();

            SwitchHudDataProfile(gameType, profileId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnGameTypeSwitched(GameTypeOption gameType, int profileId)
        {
            // A game type is put at the front of the history only when no equal entry is already
            // present; the config is saved in either case.
            if (!ConfigGameTypes.I.PreviousGameTypesInHud.Any(x => x.Equals(gameType)))
            {
                ConfigGameTypes.I.PreviousGameTypesInHud.InsertAndRefresh(0, gameType);
            }

            ConfigGameTypes.I.Save();
            SwitchHudDataProfile(gameType, profileId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SwitchHudDataProfile(GameTypeOption gameType, int profileId)
        {
            HudData hudData = null;
            // With no HUD shown the switch only changes the config; the HUD is rebuilt from the
            // same hand, source, preferred-seat player and replayer model, in the same start or
            // action state.
            if (CurrentHudData != null && IsHudCreated)
            {
                if (CurrentHudData.IsInitialHandState)
                    hudData = HudDataHelper.GetHudDataOnHandStart(CurrentHudData.Hand, CurrentHudData.HandSource, CurrentHudData.PlayerOnPrefferedSeat, Log, _statsmodePlayerList.ToList(), replayerViewModel: CurrentHudData.ReplayerViewModel);
                else
                    hudData = HudDataHelper.GetHudDataOnActionInHand(CurrentHudData.Hand, CurrentHudData.HandSource, CurrentHudData.PlayerOnPrefferedSeat, Log, _statsmodePlayerList.ToList(), replayerViewModel: CurrentHudData.ReplayerViewModel);
            }

            if (hudData != null)
            {
                hudData.GameTypeOption = gameType;
                hudData.HudProfile = profileId.GetEntity<HudProfile>();
                hudData.HudPopupProxy = Workflow.Get<HudProfileProxyProvider>().GetProxy(profileId);
                hudData.TableHudManager = this;
                // Goes through UpdateHudForNewHand, so the window area is read again and matching
                // showdown info is carried over.
                UpdateHudForNewHand(hudData);
            }
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            Log.EnterMethod("TableHudManager.Dispose()");
            // Disposing inside _sync means a handler already holding the lock finishes first, and
            // any later one sees _disposed and returns.
            lock (_sync)
            {
                if (Log != null)
                    LogSessions.RemoveSession(Log);

                // The view manager is disposed on the UI thread; op can be null, in which case
                // there is nothing to wait on.
                var op = DispatcherHelper.InvokeIfNotSTA(() =>
                {
                    _tableHudViewManager?.Dispose();
                }, DispatcherPriority.Normal);
                op?.Wait();
                _disposed = true;
            }
        }

    }
}
