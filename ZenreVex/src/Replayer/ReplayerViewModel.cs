/*
 * Drives a hand replayer window by choosing which hand is shown, keeping one hand view model per
 * Hand in a cache, and passing the shown hand to the navigation view model and to subscribers of
 * CurrentHandChanged. A hand reaches CurrentHand in one of three ways: selection in the hand list
 * (through OnHandItemChanged), a single hand passed in the props, or a hand history pasted through
 * SetHandCommand. Changing card visibility or the replayer profile writes the choice to
 * ConfigReplayer, drops the cached view model and rebuilds it. Navigation must exist before a hand
 * is assigned, because the CurrentHand setter notifies it.
 */
using System;
using System.Collections.Generic;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.DataView;
using ZenreVex.DataView.HandList;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.PopupHudEditor;

namespace ZenreVex.Replayer
{
    public partial class ReplayerViewModel : ObservableObject
    {
        private readonly ReplayerViewProps _props;
        public List<HandIdViewProps> Hands;

        public ReplayerViewModel(ReplayerViewProps props)
        {
            _props = props;
            // The backing fields are set directly so that loading the saved values does not save
            // the config again or rebuild a hand.
            showHerosCards = ConfigReplayer.I.ShowHerosCards;
            showOpponentsCards = ConfigReplayer.I.ShowOpponentsCards;
            AvailableProfiles = ReplayerProfile.All;
            SwitchProfileCommand = new RelayCommand<ReplayerProfile>(switchProfile, CanSwitchProfile);
            Navigation = new ReplayerNavigationViewModel();
            ShowNavigation = true;
            Hands = props.Hands;
            if (Hands != null && Hands.Count > 0)
            {
                // The list gets OnHandItemChanged as its callback, so a selection in the list is
                // what changes CurrentHand.
                HandList = new ReplayerHandListViewModel(Hands, OnHandItemChanged);
                Navigation.OnHandListChanged(HandList, HandList);
                ShowHandList = !props.Options.IsMini;
                // FindIndex returns -1 when the requested hand is not in the list or no hand was
                // given, so Max falls back to the first row; a match at position 3 selects row 3.
                HandList.SelectedIndex = Math.Max(0, Hands.FindIndex(x => x.HandId == props.Hand?.IdInDatabase));
            }
            else if (props.Hand != null)
                CurrentHand = GetHandViewModel(props.Hand, props.Player);
            // This stays null when there is no hand to show.
            CurrentReplayerProfile = CurrentHand?.ReplayerProfile;
        }
        /// <summary>
        /// Backs the explicit CurrentHandChanged event; the CurrentHand setter invokes it.
        /// </summary>
        private Action<ReplayerHandViewModel> onCurrentHandChanged;
        public event Action<ReplayerHandViewModel> CurrentHandChanged
        {
            add => onCurrentHandChanged += value;
            remove => onCurrentHandChanged -= value;
        }
        /// <summary>
        /// Each Hand keeps one view model so that returning to a hand reuses it;
        /// GetHandViewModelRecached removes an entry to force a rebuild.
        /// </summary>
        private readonly Dictionary<Hand, ReplayerHandViewModel> cache = new Dictionary<Hand, ReplayerHandViewModel>();
        private List<ReplayerProfile> availableProfiles;
        public List<ReplayerProfile> AvailableProfiles
        {
            get => availableProfiles;
            set => availableProfiles = value;
        }

        private bool showNavigation;
        public bool ShowNavigation
        {
            get => showNavigation;
            set => showNavigation = value;
        }

        private bool showHandList;
        public bool ShowHandList
        {
            get => showHandList;
            set => showHandList = value;
        }

        private ReplayerNavigationViewModel navigation;
        public ReplayerNavigationViewModel Navigation 
        { 
            get => navigation; 
            set
            {
                navigation = value;
                RaisePropertyChanged("Navigation");
            }
        }
        private ReplayerHandListViewModel handList;
        public ReplayerHandListViewModel HandList 
        { 
            get => handList; 
            set
            {
                handList = value;
                RaisePropertyChanged("HandList");
            }
        }
        
        private ReplayerHandViewModel currentHand;
        public ReplayerHandViewModel CurrentHand
        {
            get => currentHand;
            set
            {
                // Assigning the same view model again skips navigation notification, events, title
                // rebuild and logging.
                if (currentHand == value)
                    return;

                currentHand = value;
                Navigation?.OnHandNavigationObserverChanged(value).OnHandNavigationStateProviderChanged(value);
                onCurrentHandChanged?.Invoke(value);
                // Builds blinds, an optional straddle, an optional table name and the play date;
                // for example blinds 0.5 and 1, straddle 2 and table "T" give "0.5/1/2 - T - "
                // followed by the date.
                Title = $"{value.Hand.SBAmount.RoundDeviation()}/{value.Hand.BBAmount.RoundDeviation()}{(value.Hand.HasStraddle ? $"/{value.Hand.Straddle.RoundDeviation()}" : null)}{(string.IsNullOrWhiteSpace(value.Hand.TableName) ? null : " - " + value.Hand.TableName)} - {value.Hand.DatePlayed}";
                if (!string.IsNullOrWhiteSpace(value.NicknameOnPrefferedSeat))
                    Title += " - " + value.NicknameOnPrefferedSeat;
                RaisePropertyChanged("CurrentHand");

                LogSessions.Replayer.LogMessage($"CurrentHand changed. CurrentHand=\n{(CurrentHand?.Hand?.HH)}");
                if (currentHand == null)
                {
                    LogSessions.Replayer.LogError("CurrentHand becomes null");
                }
            }
        }
        
        private bool showHerosCards;
        public bool ShowHerosCards 
        { 
            get => showHerosCards;
            set
            {
                if (showHerosCards == value)
                    return;

                showHerosCards = value;
                // The choice is saved at once, so later replayers start with it.
                ConfigReplayer.I.ShowHerosCards = value;
                ConfigReplayer.I.Save();
                // The hand is rebuilt before the change is raised, so bindings read the new view
                // model when they react.
                UpdateHandWithUnchangedOptionsPropertiesOnly();
                RaisePropertyChanged("ShowHerosCards");
            }
        }
        
        private bool showOpponentsCards;
        public bool ShowOpponentsCards 
        { 
            get => showOpponentsCards; 
            set
            {
                if (showOpponentsCards == value)
                    return;

                showOpponentsCards = value;
                ConfigReplayer.I.ShowOpponentsCards = value;
                ConfigReplayer.I.Save();
                UpdateHandWithUnchangedOptionsPropertiesOnly();
                RaisePropertyChanged("ShowOpponentsCards");
            }
        }

        private string title;
        public string Title
        {
            get => title;
            set
            {
                title = value;
                RaisePropertyChanged("Title");
            }
        }

        private ReplayerProfile currentReplayerProfile;
        public ReplayerProfile CurrentReplayerProfile 
        {
            get => currentReplayerProfile;
            set => currentReplayerProfile = value;
        }
        
        private RelayCommand<ReplayerProfile> switchProfileCommand;
        public RelayCommand<ReplayerProfile> SwitchProfileCommand
        {
            get => switchProfileCommand;
            set => switchProfileCommand = value;
        }
        /// <summary>
        /// Marks the hand shown for review, or unmarks it when it is marked.
        /// </summary>
        public System.Windows.Input.ICommand ToggleMarkCommand => new RelayCommand(() =>
        {
            // The can-execute check below only lets this run while a provider is registered and
            // the shown hand has a database id above zero.
            var provider = Workflow.Get<IMarkedHandsProvider>();
            if (provider.IsMarked(CurrentHand.Hand))
                provider.Unmark(CurrentHand.Hand);
            else
                provider.Mark(CurrentHand.Hand);
        }, () => CurrentHand?.Hand.IdInDatabase > 0 && Workflow.Get<IMarkedHandsProvider>() != null);

        public System.Windows.Input.ICommand SetHandCommand => new RelayCommand(() =>
        {
            // Pasted hand histories bypass the cache and the hand list.
            string hh = null;

            // A non-string dialog result, such as a cancel, leaves the saved preview history as it
            // is.
            if (new DialogService().ShowDialog<string>(
                new HandHistoryDialogViewModel { HandHistory = ConfigPopupHudEditor.I.PreviewedHandHistory },
                new OkCancelDialogView(new HandHistoryDialogView())) is string value)
                hh = value;
            else
                return;
            
            // An empty entry overwrites the saved preview history, so the next dialog opens blank.
            if (string.IsNullOrWhiteSpace(hh))
            {
                ConfigPopupHudEditor.I.PreviewedHandHistory = hh;
                ConfigPopupHudEditor.I.Save();
                return;
            }

            LogSessions.Replayer.LogMessage("Switching to CUSTOM HH \n" + hh);

            // When parsing gives no Hand, nothing changes and the saved preview history keeps its
            // earlier text.
            if (Hand.FromHandHistory(hh, Workflow.Get<IRegHelper>(), ConfigGameTypes.I.GameTypes, null, false) is Hand hand)
            {
                // Clearing Hands detaches the replayer from the list it was opened with; HandList
                // itself is left as it is.
                Hands = null;
                CurrentHand = new ReplayerHandViewModel(hand, hand.HeroPlayerByConfig?.Nickname, _props.Options.IsMini);
                // Only text that parsed into a hand is saved for the next preview.
                ConfigPopupHudEditor.I.PreviewedHandHistory = hh;
                ConfigPopupHudEditor.I.Save();
            }
        });


        private void switchProfile(ReplayerProfile profile)
        {
            // This mirrors CanSwitchProfile, so selecting the active profile does nothing.
            if (CurrentReplayerProfile == profile)
                return;

            LogSessions.UserActions.LogMessage("Replayer: Switch profile. profile.RootDir = " + profile.RootDir);
            CurrentReplayerProfile = profile;
            // The profile is remembered per room of the shown hand, so the choice applies to that
            // room's hands. This dereferences CurrentHand, so a hand must be shown before
            // switching.
            ConfigReplayer.I.ReplayersForRooms.AddOrSet(CurrentHand.Hand.Room, profile.RootDir);
            ConfigReplayer.I.Save();

            // Recaching is needed because the cached view model was built with the previous
            // profile.
            CurrentHand = GetHandViewModelRecached(CurrentHand.Hand, CurrentHand.NicknameOnPrefferedSeat);
        }

        public void OnReplayerClosed()
        {
            Navigation?.OnStop();
        }

        /// <summary>
        /// Rebuilds replayer's hand view model with new state (with new options).
        /// </summary>
        private void UpdateHandWithUnchangedOptionsPropertiesOnly()
        {
            // The step index is read before the rebuild so that the user stays at the same point
            // in the hand.
            int index;
            var handState = currentHand;
            if (handState != null)
            {
                index = handState.CurrentHandStateIndex;
                // Navigation is stopped before the view model it drives is replaced.
                Navigation?.OnStop();
                CurrentHand = GetHandViewModelRecached(CurrentHand.Hand, CurrentHand.NicknameOnPrefferedSeat);
                // The rebuilt view model must have at least index + 1 states for this lookup to
                // succeed.
                CurrentHand.SetHandState(CurrentHand.HandStates[index], false);
                // Called so that the new view model takes the current replayer size into account.
                CurrentHand.OnReplayerSizeChanged();
            }
        }

        private void OnHandItemChanged(ReplayerHandListItem item)
        {
            // A list item without a focused player passes a null nickname.
            CurrentHand = GetHandViewModel(item.Hand, item.FocusedPlayer?.Nickname);
        }

        /// <summary>
        /// Drops any cached view model for the hand and builds a new one, which is then cached for
        /// later lookups.
        /// </summary>
        public ReplayerHandViewModel GetHandViewModelRecached(Hand hand, string playerOnPreferredSeat)
        {
            cache.RemoveIfExists(hand);
            return GetHandViewModel(hand, playerOnPreferredSeat);
        }
        
        /// <summary>
        /// Builds a view model only on the first request for a hand; later calls return the cached
        /// one even if playerOnPreferredSeat differs.
        /// </summary>
        public ReplayerHandViewModel GetHandViewModel(Hand hand, string playerOnPreferredSeat)
        {
            if (!cache.ContainsKey(hand))
            {
                var viewModel = new ReplayerHandViewModel(hand, playerOnPreferredSeat, _props.Options.IsMini);
                cache.Add(hand, viewModel);
            }
            return cache[hand];
        }

        private bool CanSwitchProfile(ReplayerProfile a)
        {
            // Disables the switch command for the profile already in use.
            return a != CurrentReplayerProfile;
        }
    }
}
