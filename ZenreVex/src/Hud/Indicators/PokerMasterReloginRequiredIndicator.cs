using System;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Common;
using ZenreVex.Common;
using ZenreVex.PokerMaster;
using Timer = System.Threading.Timer;

namespace ZenreVex.Hud.Indicators
{
    /// <summary>
    /// Shows whether the poker client needs a new login: a packet whose user's key is unknown turns
    /// it on, a captured login or 20 seconds without such packets turn it off. Timer callbacks run on
    /// pool threads and hand IsActive changes to the dispatcher because the property raises change
    /// notification for binding.
    /// </summary>
    public class PokerMasterReloginRequiredIndicator : ObservableObject
    {
        private DateTime? _lastReset;
        private bool _isActive;
        private readonly Timer _timer;
        private readonly Timer _timerActive;
        private readonly Timer _timerCheck;

        public PokerMasterReloginRequiredIndicator()
        {
            _timer = new Timer(_timer_Callback);
            _timerActive = new Timer(_timerActive_Callback);
            _timerCheck = new Timer(TimerCallback, null, 1000, 1000);
            Workflow.EventAggregator.GetEvent<PokerMasterKeyNotFound>().Subscribe(OnKeyNotFound);
            Workflow.EventAggregator.GetEvent<PokerMasterLogin>().Subscribe(OnLogin);
        }

        private void OnKeyNotFound(object uuid)
        {
            _timer.Change(0, Timeout.Infinite);
        }

        private void OnLogin(object uuid)
        {
            _timerActive.Change(0, Timeout.Infinite);
        }

        private void TimerCallback(object state)
        {
            if (!IsActive)
                return;

            TimeSpan timeSpan;
            if (_lastReset == null)
            {
                return;
            }

            timeSpan = DateTime.Now - _lastReset.Value;
            

            // Turns off once 20 seconds pass without a reset; with no reset recorded it stays on.
            if (timeSpan.TotalSeconds > 20)
            {
                DispatcherHelper.Invoke(SetInActive);
            }
        }
        private void _timerActive_Callback(object state)
        {
            if (IsActive)
                DispatcherHelper.Invoke(_SetInActive);
        }


	    private void _timer_Callback(object state)
	    {
		    // Each tick records the reset time that TimerCallback measures the 20-second window
		    // from.
		    _lastReset = DateTime.Now;

		    if (IsActive == false)
			    DispatcherHelper.Invoke(_SetActive);
	    }

	    public bool IsActive
        {
            get { return _isActive; }
            set
            {
                _isActive = value;
                RaisePropertyChanged("IsActive");
            }
        }

        private void SetInActive()
        {
            IsActive = false;
        }

        private void _SetInActive()
        {
            IsActive = false;
        }

        private void _SetActive()
        {
            IsActive = true;
        }
    }
}
