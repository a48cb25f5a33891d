/*
 * Routes incoming hand data to a per-table TableHudManager, keyed by table window handle and
 * created the first time a handle is seen. The inputs are dynamic message sequences, PartyPoker
 * dynamic hands, live-captured hands and auto-imported hands. Every entry point works under one
 * shared lock and records game numbers in _processedHands, so DynamicNewHandReceived is published
 * once per game and auto-imported hands already seen dynamically are not routed again. Most
 * per-table work is started on a Task so the lock is released quickly; live hands are handled
 * inline instead. Closing a table disposes and forgets its manager, and HUD move events shift and
 * save stored position deltas.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.Hud.Entities;
using ZenreVex.Import;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ZenreVex.Properties;

namespace ZenreVex.Hud
{
    //This class control the hud. It also dispatch the messages to the hud that is responsible for the table
    public class HudManager
    {
        /// <summary>
        /// Entries are added by GetTableHudManager and removed by OnTableClosed, both under _lock,
        /// so readers outside the lock may see the map change.
        /// </summary>
        public Dictionary<IntPtr, TableHudManager> TableHudManagers;
        /// <summary>
        /// Used only by HandleHandAutoImported, to resolve a window handle when the imported hand
        /// carries none.
        /// </summary>
        private readonly IFindTable _tableWatcher;

        /// <summary>
        /// it means we receive bunch of dynamic messages
        /// </summary>
        private bool _isBunchDynMessage;

        //I need it to separate different parties hands
        private int _lastPartyPokerMsgIndex;

        /// <summary>
        /// Guards TableHudManagers, _processedHands and the two fields above across all entry
        /// points.
        /// </summary>
        private readonly object _lock = new object();

        private IRegHelper _regHelper;

        /// <summary>
        /// Resolved once from Workflow in the constructor and told about every table close, whether
        /// or not a manager existed for it.
        /// </summary>
        private TablesPsdCache TablesPsdCache;

        //it's to not process hand twice
        private readonly HashSet<long> _processedHands = new HashSet<long>();

        public HudManager(IFindTable tableWatcher)
        {
            _tableWatcher = tableWatcher;
            TableHudManagers = new Dictionary<IntPtr, TableHudManager>();
            TablesPsdCache = Workflow.Get<TablesPsdCache>();
            // The four move subscriptions only adjust saved deltas; HandAutoImported feeds
            // imported hands into the same routing used by the dynamic entry points.
            Workflow.EventAggregator.GetEvent<StatPageItemMovedInHud>().Subscribe(HandleStatPageItemMovedInHud);
            Workflow.EventAggregator.GetEvent<HudMenuMoved>().Subscribe(HandleMenuMovedInHud);
            Workflow.EventAggregator.GetEvent<ShowdownSeatViewMoved>().Subscribe(HandleShowdownSeatViewMovedInHud);
            Workflow.EventAggregator.GetEvent<ShowdownBoardViewMoved>().Subscribe(HandleShowdownBoardViewMovedInHud);
            Workflow.EventAggregator.GetEvent<HandAutoImported>().Subscribe(HandleHandAutoImported);
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnDynamicMessagesReceived(DynamicMessagesSequence msg)
        {
            LogSessions.Hud.EnterMethod($"HM.OnDynMsgRec #{msg?.IndexOverall}");

            try
            {
                // Validation sits inside the try, so these argument exceptions are caught and
                // logged below rather than reaching the caller.
                if (msg == null)
                    throw new ArgumentNullException(nameof(msg));
                if (msg.TableHwnd == IntPtr.Zero)
                    throw new ArgumentException($"{nameof(msg)}.{nameof(msg.TableHwnd)} can't be zero");

                // Lookup or creation of the table manager, the Pacific flag and the dedup check
                // all happen under one lock, so two messages for the same game cannot both publish
                // the event.
                lock (_lock)
                {
                    LogSessions.Hud.LogMessage($"Entered lock HM.OnDynMsgRec #{msg.IndexOverall}");

                    TableHudManager tableHudManager = GetTableHudManager(msg.TableHwnd, msg.Room);

                    // The flag is never reset in this class, so after one Pacific message
                    // HandleHandAutoImported skips every unseen Pacific hand for the life of this
                    // manager.
                    if (msg.SideSoftware.IsPacific())
                        _isBunchDynMessage = true;

                    // Only the first message of a game publishes; later messages for the same game
                    // number still reach the table manager below.
                    if (!_processedHands.Contains(msg.GameNumber))
                    {
                        _processedHands.Add(msg.GameNumber);

                        global::Common.Workflow.EventAggregator.GetEvent<DynamicNewHandReceived>()
                            .Publish(new DynamicHandData(msg.GameNumber, msg.Room, msg.TableHwnd, msg.SideSoftware));
                    }

                    tableHudManager.Log.LogMessage($"Starting task in  HM.OnDynMsgRec #{msg.IndexOverall}");

                    // The handler runs on a thread-pool task after the lock is released, so
                    // handling order between successive messages depends on task scheduling, not
                    // on arrival order.
                    Task.Factory.StartNew(() =>
                    {
                        tableHudManager.Log.EnterThread($"{msg.SideSoftware.ToAbbr()}: {msg.IndexString}");
                        tableHudManager.HandleDynamicMsg(msg);
                        tableHudManager.Log.LeaveThread($"{msg.SideSoftware.ToAbbr()}: {msg.IndexString}");
                    });
                }
            }
            catch (Exception e)
            {
                LogSessions.Hud.LogException($"in HudManager.OnDynamicMessagesReceived, {msg}\n\n{msg?.FirstMessage?.OriginalMessage}", e);
            }

            LogSessions.Hud.LeaveMethod($"HM.OnDynMsgRec #{msg?.IndexOverall}");
        }

        #region Handling Dynamic Hand
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnPartyPokerDynamicHandReceived(Hand hand, int msgIndex)
        {
            LogSessions.Hud.EnterMethod($"OnPPDynHandRec #{msgIndex}");

            try
            {
                lock (_lock)
                {
                    LogSessions.Hud.LogMessage($"Entered lock in OnPPDynHandRec  #{msgIndex}");

                    // Stale PartyPoker messages are dropped: with the last accepted index 12,
                    // index 11 returns here while 12 or 13 passes. There is no catch, so
                    // exceptions propagate after the finally logs.
                    if (msgIndex < _lastPartyPokerMsgIndex)
                    {
                        LogSessions.Hud.LeaveMethod("OnPPDynHandRec");
                        return;
                    }

                    TableHudManager tableHudManager = GetTableHudManager(hand.TableHwnd, hand.Room);

                    if (!_processedHands.Contains(hand.GameNumber))
                    {
                        global::Common.Workflow.EventAggregator.GetEvent<DynamicNewHandReceived>()
                            .Publish(new DynamicHandData(hand.GameNumber, hand.Room, hand.TableHwnd, SideSoftware.PartyCaption));
                        _processedHands.Add(hand.GameNumber);
                    }

                    tableHudManager.Log.LogMessage($"Starting task in OnPPDynHandRec msg#{hand.DynamicMessage?.IndexOverall}");
                    Task.Factory.StartNew(() => tableHudManager.HandleDynamicHand(hand));

                    // Updated only after the task is queued, so the next call compares against the
                    // newest accepted index.
                    _lastPartyPokerMsgIndex = msgIndex;
                }
            }
            finally
            {
                LogSessions.Hud.LeaveMethod("OnPPDynHandRec");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnLiveHandReceived(Hand hand)
        {
            // These checks run before the try, so the exceptions reach the caller directly.
            if (hand == null)
                throw new ArgumentNullException(nameof(hand));
            if (hand.TableHwnd == IntPtr.Zero)
                throw new InvalidOperationException($"{nameof(Hand.TableHwnd)} should be known until HUD initiation.");

            LogSessions.Hud.EnterMethod(nameof(OnLiveHandReceived));

            try
            {
                lock (_lock)
                {
                    LogSessions.Hud.LogMessage($"Entered lock in {nameof(OnLiveHandReceived)}");

                    TableHudManager tableHudManager = GetTableHudManager(hand.TableHwnd, hand.Room);

                    if (!_processedHands.Contains(hand.GameNumber))
                    {
                        global::Common.Workflow.EventAggregator.GetEvent<DynamicNewHandReceived>()
                            .Publish(new DynamicHandData(hand.GameNumber, hand.Room, hand.TableHwnd, SideSoftware.LiveCapture));
                        _processedHands.Add(hand.GameNumber);
                    }

                    // Unlike the other paths, the hand is handled synchronously while the lock is
                    // still held.
                    tableHudManager.HandleDynamicHand(hand);
                }
            }
            finally
            {
                LogSessions.Hud.LeaveMethod(nameof(OnLiveHandReceived));
            }
        }
        #endregion


        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HandleHandAutoImported(Hand hand)
        {
            // Imported hands are ignored entirely unless auto import is running.
            if (!AutoImportWorker.IsStarted)
                return;

            LogSessions.Hud.EnterMethod("HM.OnHandAI");

            try
            {
                lock (_lock)
                {
                    LogSessions.Hud.LogMessage($"Enter lock in HM.OnHandAI #{hand.GameNumber}");

                    // The first branch needs an unseen game, a seated hero, a non-zoom table, and
                    // must not be a Pacific hand once dynamic Pacific messages were seen. For
                    // example, unseen Pacific hand 500 after the flag is set skips this branch and
                    // may still fall to the showdown branch.
                    if (!_processedHands.Contains(hand.GameNumber) && hand.HasHero && !hand.IsZoom
                        && (hand.Room != Rooms.Pacific || !_isBunchDynMessage))
                    {
                        // A handle already on the hand is preferred; otherwise the table watcher
                        // searches for it.
                        IntPtr tableHwnd = hand.TableHwnd != IntPtr.Zero ? hand.TableHwnd : _tableWatcher.FindTable(hand);
                        if (tableHwnd != IntPtr.Zero)
                        {
                            hand.TableHwnd = tableHwnd;
                            TableHudManager tableHudManager = GetTableHudManager(tableHwnd, hand.Room);

                            tableHudManager.Log.LogMessage($"Starting task in OnHandAI hand#{hand.GameNumber}");
                            Task.Factory.StartNew(() => tableHudManager.OnHandAutoImported(hand));
                        }
                        else
                            LogSessions.Hud.LogErrorUnqiue($"Can't find descriptor for table \"{hand.TableName}\"");

                        // Marked processed even when no table was found, so a later import of the
                        // same game does not enter this branch again.
                        _processedHands.Add(hand.GameNumber);
                    }
                    else if (!hand.IsZoom && hand.Players.Any(x => !x.IsHero && x.IsCardsKnown) && hand.HasHero)
                    {
                        LogSessions.Hud.LogMessage($"Showing known pocket cards in HUD for processed hand #{hand.GameNumber} on table {hand.TableName}");
                        IntPtr tableHwnd = hand.TableHwnd != IntPtr.Zero ? hand.TableHwnd : _tableWatcher.FindTable(hand);

                        if (tableHwnd != IntPtr.Zero)
                        {
                            hand.TableHwnd = tableHwnd;
                            TableHudManager tableHudManager = TableHudManagers.GetValue(tableHwnd);
                            if (tableHudManager != null)
                            {
                                var info = ShowdownHudInfo.FromHand(hand);
                                if (info != null)
                                    DispatcherHelper.InvokeIfNotSTA(() => tableHudManager.HandleNewShowdownInfo(info), DispatcherPriority.Normal);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions are logged through the unique variant, so repeated failures do not
                // flood the log.
                LogSessions.Hud.LogExceptionUnique("in HudManager.OnHandAutoImported", e);
            }

            LogSessions.Hud.LeaveMethod("HM.OnHandAI");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private TableHudManager GetTableHudManager(IntPtr tableHwnd, Rooms room)
        {
            TableHudManager tableHudManager;
            // The callers already hold _lock; Monitor locks are reentrant, so taking it again here
            // does not deadlock.
            lock (_lock)
            {
                if (!TableHudManagers.TryGetValue(tableHwnd, out tableHudManager))
                {
                    // The manager keeps the room of the first hand or message seen for that
                    // handle.
                    TableHudManagers.Add(tableHwnd, tableHudManager = new TableHudManager(tableHwnd, room, false));
                }
            }

            return tableHudManager;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnTableClosed(IntPtr tableHwnd)
        {
            LogSessions.Hud.EnterMethod("HudManager.OnTableClosed");
            lock (_lock)
            {
                // A missing handle yields null, so closing an unknown or already-closed table only
                // notifies the cache.
                TableHudManager tableHudManager = TableHudManagers.GetValue(tableHwnd);
                if (tableHudManager != null)
                {
                    // Disposal runs on a task so the lock is not held during teardown. The entry
                    // is removed at once, so later input for the same handle creates a fresh
                    // manager.
                    Task.Run(() => tableHudManager.Dispose());
                    TableHudManagers.Remove(tableHwnd);
                }

                TablesPsdCache.HandleTableClosed(tableHwnd);
            }
            LogSessions.Hud.LeaveMethod("HudManager.OnTableClosed");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleStatPageItemMovedInHud(StatPageItemMovedInHudEventArgs args)
        {
            // Each move is added to the stored delta for the moved item's parameters and saved at
            // once, so every drag is persisted; these handlers do not take _lock.
            ConfigHudDeltas.I.ShiftDelta(args.StatPageItemViewLogical.HudDeltaParams, args.Delta);
            ConfigHudDeltas.I.Save();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleMenuMovedInHud(HudMenuMovedEventArgs args)
        {
            // Same shift-and-save step for a moved HUD menu.
            ConfigHudDeltas.I.ShiftDelta(args.HudMenuLogical.HudDeltaParams, args.Delta);
            ConfigHudDeltas.I.Save();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleShowdownSeatViewMovedInHud(ShowdownSeatViewMovedEventArgs args)
        {
            // Same shift-and-save step for a moved showdown seat view.
            ConfigHudDeltas.I.ShiftDelta(args.ViewLogical.HudDeltaParams, args.Delta);
            ConfigHudDeltas.I.Save();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleShowdownBoardViewMovedInHud(ShowdownBoardViewMovedEventArgs args)
        {
            // Same shift-and-save step for a moved showdown board view.
            ConfigHudDeltas.I.ShiftDelta(args.ViewLogical.HudDeltaParams, args.Delta);
            ConfigHudDeltas.I.Save();
        }
    }
}
