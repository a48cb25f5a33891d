using System;
using System.Windows.Input;
using System.Windows.Threading;
using Common;
using ZenreVex.Poker;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// The replayer's step, street, play and hand-to-hand buttons over the current hand and the hand list.
    /// </summary>
    public class ReplayerNavigationViewModel : ObservableObject
    {
        private readonly DispatcherTimer playTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(1000) };
        private IReplayerHandNavigationObserver handObserver;
        private IReplayerHandNavigationStateProvider handState;
        private IReplayerHandListNavigationObserver listObserver;
        private IReplayerHandListNavigationStateProvider listState;

        public ReplayerNavigationViewModel()
        {
            playTimer.Tick += (s, e) =>
            {
                if (handState?.IsNextActionAvailable == true)
                    handObserver.OnNextAction();
                else
                    OnStop();
            };
            NextActionCommand = new RelayCommand(() => handObserver.OnNextAction(), () => handState?.IsNextActionAvailable == true);
            PreviousActionCommand = new RelayCommand(() => handObserver.OnPreviousAction(), () => handState?.IsPreviousActionAvailable == true);
            ResetCommand = new RelayCommand(() => handObserver.OnReset(), () => handState?.IsPreviousActionAvailable == true);
            SkipToEndCommand = new RelayCommand(() => handObserver.OnSkipToEnd(), () => handState?.IsNextActionAvailable == true);
            PlayCommand = new RelayCommand(() => { IsPlaying = true; playTimer.Start(); }, () => !IsPlaying && handState?.IsNextActionAvailable == true);
            StopCommand = new RelayCommand(OnStop, () => IsPlaying);
            NextHandCommand = new RelayCommand(() => listObserver.OnNextHand(), () => listState?.IsNextHandAvailable == true);
            PreviousHandCommand = new RelayCommand(() => listObserver.OnPreviousHand(), () => listState?.IsPreviousHandAvailable == true);
            SwitchStreetCommand = new RelayCommand<Streets>(x => handObserver.OnSwitchStreet(x), x => handState != null && x <= handState.LastStreet);
        }

        public ICommand NextActionCommand { get; }
        public ICommand PreviousActionCommand { get; }
        public ICommand ResetCommand { get; }
        public ICommand SkipToEndCommand { get; }
        public ICommand PlayCommand { get; }
        public ICommand StopCommand { get; }
        public ICommand NextHandCommand { get; }
        public ICommand PreviousHandCommand { get; }
        public ICommand SwitchStreetCommand { get; }

        private bool isPlaying;
        public bool IsPlaying
        {
            get => isPlaying;
            set
            {
                isPlaying = value;
                RaisePropertyChanged(nameof(IsPlaying));
            }
        }

        public ReplayerNavigationViewModel OnHandNavigationObserverChanged(IReplayerHandNavigationObserver observer)
        {
            OnStop();
            handObserver = observer;
            return this;
        }

        public ReplayerNavigationViewModel OnHandNavigationStateProviderChanged(IReplayerHandNavigationStateProvider provider)
        {
            if (handState != null)
                handState.StateUpdated -= OnStateUpdated;
            handState = provider;
            if (handState != null)
                handState.StateUpdated += OnStateUpdated;
            OnStateUpdated();
            return this;
        }

        public ReplayerNavigationViewModel OnHandListChanged(IReplayerHandListNavigationObserver observer, IReplayerHandListNavigationStateProvider provider)
        {
            listObserver = observer;
            listState = provider;
            return this;
        }

        public void OnStop()
        {
            playTimer.Stop();
            IsPlaying = false;
        }

        private void OnStateUpdated()
        {
            CommandManager.InvalidateRequerySuggested();
        }
    }
}
