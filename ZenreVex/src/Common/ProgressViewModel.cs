/*
 * Mirrors an IProgressProvider into bindable properties by polling it on a DispatcherTimer. The
 * provider's Started event sets IsWorking and starts the timer, and Completed clears IsWorking and
 * stops it. Between those two events, each tick copies the details, operation description,
 * percent, progressless flag and elapsed time from the provider. Every property setter raises
 * PropertyChanged on each assignment, even when the value is unchanged.
 */
using System.Windows.Threading;
using Common;

namespace ZenreVex.Common
{
    public class ProgressViewModel : ObservableObject
    {
        private IProgressProvider progressProvider;

        public IProgressProvider IProgressProvider
        {
            get => progressProvider;
            set => progressProvider = value;
        }

        private DispatcherTimer timer;
        /// <summary>
        /// This static field is shared by all instances and read only when a timer is created, so
        /// changing it affects only view models built afterwards.
        /// </summary>
        private static int updateIntervalMilliseconds = 500;
        private string progressDetails;
        private string currentOperationDescription;
        private string elapsedTimeString;
        private double progressPercents;
        private bool performingProgresslessOperation;
        private bool isWorking;

        public ProgressViewModel(IProgressProvider progressProvider)
        {
            IProgressProvider = progressProvider;
            // A DispatcherTimer raises Tick on the dispatcher of the thread that created it, so
            // UpdateProgress and its change notifications run on that thread.
            timer = new DispatcherTimer { Interval = System.TimeSpan.FromMilliseconds(updateIntervalMilliseconds) };
            timer.Tick += (s, e) => UpdateProgress();
            progressProvider.Started += StartWorking;
            progressProvider.Completed += StopWorking;
        }

        public string ProgressDetails
        {
            get => progressDetails;
            set
            {
                progressDetails = value;
                RaisePropertyChanged(nameof(ProgressDetails));
            }
        }

        public string CurrentOperationDesctription
        {
            get => currentOperationDescription;
            set
            {
                currentOperationDescription = value;
                RaisePropertyChanged(nameof(CurrentOperationDesctription));
            }
        }

        public string ElapsedTimeString
        {
            get => elapsedTimeString;
            set
            {
                elapsedTimeString = value;
                RaisePropertyChanged(nameof(ElapsedTimeString));
            }
        }

        public double ProgressPercents
        {
            get => progressPercents;
            set
            {
                progressPercents = value;
                RaisePropertyChanged(nameof(ProgressPercents));
            }
        }

        public bool PerformingProgresslessOperation
        {
            get => performingProgresslessOperation;
            set
            {
                performingProgresslessOperation = value;
                RaisePropertyChanged(nameof(PerformingProgresslessOperation));
            }
        }

        public bool IsWorking
        {
            get => isWorking;
            set
            {
                isWorking = value;
                RaisePropertyChanged(nameof(IsWorking));
            }
        }

        private void UpdateProgress()
        {
            ProgressDetails = IProgressProvider.ProgressDetails;
            CurrentOperationDesctription = IProgressProvider.CurrentOperationDescription;
            ProgressPercents = IProgressProvider.ProgressPercents;
            PerformingProgresslessOperation = IProgressProvider.PerformingProgresslessOperation;
            // The custom format hh shows only the hours component, so 1 h 2 min 5 s gives
            // "01:02:05" and whole days are not shown.
            ElapsedTimeString = IProgressProvider.ElapsedTime.ToString(@"hh\:mm\:ss");
        }

        private void StartWorking()
        {
            IsWorking = true;
            // Nothing is copied at start, so the bound values keep their old contents until the
            // first tick, 500 ms later with the default interval.
            timer.Start();
        }

        private void StopWorking()
        {
            IsWorking = false;
            // No final UpdateProgress runs here, so the values from the last tick stay as they
            // were.
            timer.Stop();
        }
    }
}
