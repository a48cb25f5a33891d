using System;
using System.Windows;
using System.Windows.Threading;
using Common;
using ZenreVex.Common;
using Timer = System.Threading.Timer;

namespace ZenreVex.Hud.Indicators
{
    /// <summary>
    /// Shows whether the poker client needs a new login. Timer callbacks run on pool threads and
    /// hand IsActive changes to the dispatcher because the property raises change notification for
    /// binding.
    /// </summary>
    public class PokerMasterReloginRequiredIndicator : ObservableObject
    {
        private DateTime? _lastReset;
        private bool _isActive;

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
