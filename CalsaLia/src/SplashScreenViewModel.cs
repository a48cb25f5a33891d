namespace CalsaLia
{
    using Common;
    using ZenreVex;

    /// <summary>
    /// The splash screen's state while the program loads: the current step and whether the licence server is unreachable.
    /// </summary>
    public class SplashScreenViewModel : ObservableObject, ILoadStatusObserver
    {
        private string _status;
        private bool _isConnectionLost;

        public string Status
        {
            get => _status;
            private set { _status = value; RaisePropertyChanged(); }
        }

        public bool IsConnectionLost
        {
            get => _isConnectionLost;
            private set { _isConnectionLost = value; RaisePropertyChanged(); }
        }

        public void OnStatusChanged(string status) => Status = status;

        public void OnConnectionLost() => IsConnectionLost = true;

        public void OnReconnected() => IsConnectionLost = false;
    }
}
