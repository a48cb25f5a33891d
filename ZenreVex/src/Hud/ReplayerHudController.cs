/*
 * Keeps a table HUD in step with the hand replayer. When the replayer gets a new current hand, the
 * HUD data is built for that hand's initial state. On each non-final state change of that hand,
 * the hand is rebuilt up to the shown action and the HUD is updated. OnReplayerHandChanged calls
 * OnHandStarted and then moves the state-change subscription to the new hand view model, and
 * OnHandStateChanged accepts only the current view model's hand. Every entry point takes
 * LockObject; the lock is reentrant, so the nested calls between these methods on one thread do
 * not block.
 */
using System;
using System.Threading.Tasks;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Replayer;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    public class ReplayerHudController : IDisposable
    {
        private ReplayerViewModel _replayerViewModel;
        private ReplayerHandViewModel _currentReplayerHandViewModel;

        private readonly IntPtr _tableHwnd;

        private readonly TableHudManager _tableHudManager;


	    public IRegHelper IRegHelper;

	    public IProfileForGametypeProvider ProfileForGametypeProvider;



		public IActionHitsStatRanges ActionHitsStatRanges;


		/// <summary>
		/// Assigning this property does not move the CurrentHandChanged subscription made in the
		/// constructor.
		/// </summary>
		public ReplayerViewModel ReplayerViewModel
        {
            get { return _replayerViewModel; }
            set 
            {
                _replayerViewModel = value;
            }
        }

	    private readonly SessionAdvanced _session;

	    
	    private readonly string Name;

	    public object LockObject = new object();

	    public HudProfile HudProfile;

	    /// <summary>
	    /// Subscribes to the view model's hand changes and, when a hand is already loaded, to that
	    /// hand's state changes; OnHandStarted is not called here for it.
	    /// </summary>
	    public ReplayerHudController(IntPtr tableHwnd, ReplayerViewModel replayerViewModel, HudProfile hudProfile)
	    {
		    _tableHwnd = tableHwnd;
		    Name = "Replayer";
		    _session = LogSessions.Replayer;
		    // One manager serves every hand replayed by this controller; Dispose releases it.
		    _tableHudManager = new TableHudManager(tableHwnd, Rooms.Unrecognized, true);
		    HudProfile = hudProfile;
		    ReplayerViewModel = replayerViewModel;
		    replayerViewModel.CurrentHandChanged += OnReplayerHandChanged;
		    _currentReplayerHandViewModel = replayerViewModel.CurrentHand;
		    if (_currentReplayerHandViewModel != null)
			    _currentReplayerHandViewModel.HandStateChanged += OnReplayerHandStateChanged;
	    }

	    public void OnHandStarted(Hand hand, string nicknameOnPrefferedSeat)
		{

			lock (LockObject)
		    {

			    LogSessions.Replayer.EnterMethod("ReplayerHudController.OnHandStarted, gameNumber = {0}, nicknameOnPrefferedSeat={1}", hand.GameNumber, nicknameOnPrefferedSeat);
		        try
		        {
		            // From here on hand is the returned initial-state object, and the table name,
		            // window and IsDynamic flag are set on it.
		            hand = HandHelper.GetHandInInitialStateProcessed(hand);
		            hand.TableName = Name;
		            hand.TableHwnd = _tableHwnd;
		            hand.IsDynamic = true;

		            // A null nicknameOnPrefferedSeat falls back to the hero's name to choose the
		            // player passed in.
		            var hudData = HudDataHelper.GetHudDataOnHandStart(
		                hand,
		                HandSources.Replayer,
		                hand.FindPlayer(nicknameOnPrefferedSeat ?? hand.Heroname),
                        _session,
                        HudProfile: HudProfile,
                        replayerViewModel: ReplayerViewModel);

		            if (hudData != null)
		            {
		                hudData.IsEditorsPreview = IsEditorsPreview;
		                hudData.TableHudManager = _tableHudManager;

		                // Updating runs synchronously; creating runs on a worker task, so this returns
		                // before the overlay is created, and a failure there is not caught by the catch below.
		                if (_tableHudManager.IsHudCreated)
		                {
		                    _tableHudManager.UpdateHudForNewHand(hudData);
		                }
		                else
		                {
		                    Task.Factory.StartNew(() => _tableHudManager.CreateHud(hudData));
		                }

		                // Logs 0 when the popup proxy has no display filter list.
		                _session.LogInt("hudData.HudProfile.DisplayFiltersProxies.Count",
		                    hudData.HudPopupProxy.DisplayFiltersProxies != null
		                        ? hudData.HudPopupProxy.DisplayFiltersProxies.Count
		                        : 0);
		            }
		            else
		            {
		                _session.LogErrorUnqiue("HudData is null", null, Level.Warning);
		            }
		        }
		        catch (Exception ex)
		        {
		            // Errors are logged, not rethrown, so LeaveMethod still runs and the lock is
		            // released normally.
		            _session.LogExceptionUnique("ReplayerHudController.OnHandStarted", ex);
		        }
			    LogSessions.Replayer.LeaveMethod("ReplayerHudController.OnHandStarted");
			}
		}
		



	    public void OnHandStateChanged(Hand hand, 
                                    ActionInHand lastAction,
                                    Streets lastStreet,
									string nicknameOnPrefferedSeat = null)
        {
			lock (LockObject)
		    {
			    LogSessions.Replayer.EnterMethod("OnHandStateChanged, lastAction={0}, lastStreet = {1}",
                lastAction, lastStreet);
		        try
		        {
		            // Both guards throw into the catch below, so a call without a current hand, or
		            // for a hand other than the current one, is only logged and leaves the HUD as
		            // it was.
		            if (_currentReplayerHandViewModel == null)
		            {
		                throw new InvalidOperationException("OnHandStateChanged called but _currentReplayerHandViewModel is null");
		            }

		            if (!ReferenceEquals(_currentReplayerHandViewModel.Hand, hand))
		            {
		                throw new InvalidOperationException("OnHandStateChanged called before OnHandStarted called for the given hand");
		            }

		            // Without a last action the hand is rebuilt at its initial state; otherwise it
		            // is rebuilt up to that action's position among all actions, for the given
		            // street.
		            var handInNewState = lastAction != null
		                ? HandHelper.GetPartialHandProcessed(hand, hand.GetAllActions().IndexOf(lastAction), lastStreet)
		                : HandHelper.GetHandInInitialStateProcessed(hand);
		            handInNewState.TableName = Name;
		            handInNewState.TableHwnd = _tableHwnd;
		            handInNewState.IsDynamic = true;

		            var hudData = HudDataHelper.GetHudDataOnActionInHand(handInNewState,
                                                                    HandSources.Replayer,
                                                                    handInNewState.FindPlayer(nicknameOnPrefferedSeat ?? hand.Heroname),
		                _session, HudProfile: HudProfile, replayerViewModel: ReplayerViewModel);

		            if (hudData != null)
		            {
		                hudData.IsEditorsPreview = IsEditorsPreview;
		                hudData.TableHudManager = _tableHudManager;
		            }

		            _tableHudManager.UpdateHudForHand(hudData);
		        }
		        catch (Exception ex)
		        {
		            _session.LogExceptionUnique("in ReplayerHudController.OnHandStateChanged", ex);
		        }
			    LogSessions.Replayer.LeaveMethod("OnHandStateChanged");
            }

		}

		/// <summary>
		/// Синхронизирует изменения в реплейере с HUDом
		/// </summary>
		/// <param name="newReplayerHandViewModel"></param>
		private void OnReplayerHandChanged(ReplayerHandViewModel newReplayerHandViewModel)
		{
			lock (LockObject)
			{
				LogSessions.Replayer.EnterMethod("OnReplayerHandChanged, .CurrentHandState.IsFirstState = {0}, .Hand.GameNumber = {1}",
					newReplayerHandViewModel.CurrentHandState.IsFirstState, newReplayerHandViewModel.Hand.GameNumber);
				try
				{
					// A hand opened mid-way is reset first, so the replayer starts from the
					// initial state that OnHandStarted builds the HUD for.
					if (!newReplayerHandViewModel.CurrentHandState.IsFirstState)
					{
						newReplayerHandViewModel.OnReset();
					}

					OnHandStarted(newReplayerHandViewModel.Hand, newReplayerHandViewModel.NicknameOnPrefferedSeat);

					// The subscription moves after the reset, so state changes raised by the old
					// hand view model stop reaching OnHandStateChanged, whose guard would reject
					// them.
					if (_currentReplayerHandViewModel != null)
						_currentReplayerHandViewModel.HandStateChanged -= OnReplayerHandStateChanged;
					_currentReplayerHandViewModel = newReplayerHandViewModel;
					_currentReplayerHandViewModel.HandStateChanged += OnReplayerHandStateChanged;
				}
				catch (Exception ex)
				{
					LogSessions.Replayer.LogExceptionUnique("in ReplayerHudController.OnReplayingHandChanged", ex);
				}
				LogSessions.Replayer.LeaveMethod("OnReplayerHandChanged");
			}
		}


		/// <summary>
		/// Copied onto every HudData built by OnHandStarted and OnHandStateChanged.
		/// </summary>
		public bool IsEditorsPreview;

		private void OnReplayerHandStateChanged(ReplayerHandViewModel sender, ReplayerHandStateChangedEventArgs e)
		{
			lock (LockObject)
			{
				// Moving to the final state triggers no HUD update, so the HUD keeps the last
				// non-final state.
				if (!e.NewState.IsFinalState)
				{
					OnHandStateChanged(sender.Hand, e.NewState.LastActionInHand, e.NewState.Street, sender.NicknameOnPrefferedSeat);
				}
			}
		}

		/// <summary>
		/// Releases only the table HUD manager.
		/// </summary>
		public void Dispose()
		{
			_tableHudManager?.Dispose();
		}
	}
}
