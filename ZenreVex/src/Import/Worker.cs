/*
 * Base lifecycle for import workers: Start and Stop change state under LockObject and report to
 * both the events and the optional WorkerObserver. Stop only raises StopRequested. Subclasses poll
 * that flag and report OnStopped or OnCompleted themselves.
 */
using System;

namespace ZenreVex.Import
{
    /// <summary>
    /// Simple worker, that does notning
    /// </summary>
    public abstract class Worker
    {
        /// <summary>
        /// Observer, that listens to this worker events
        /// </summary>
        public IWorkerObserver WorkerObserver;

        /// <summary>
        /// Polled by subclass loops between items. It is reset by Start and again by the subclass
        /// once it reports the stop.
        /// </summary>
        protected bool StopRequested { get; set; }
        public bool IsStopping = false;

        public virtual void Start()
        {
            lock (LockObject)
            {
                if (WorkerObserver != null)
                    WorkerObserver.OnPreviewStarted();

                // The observer hears the preview before this check, so a start that is refused
                // with an exception has already been announced.
                if (this.IsStopping == true)
                    throw new InvalidOperationException("Tying to start EnumerationWorker while it is stopping");

                StopRequested = false;

                OnStarted();
            }
        }

        public virtual void Stop()
        {
            lock (LockObject)
            {
                if (WorkerObserver != null)
                    WorkerObserver.OnPreviewStopped();

                IsStopping = true;
                StopRequested = true;
            }
        }

        #region Events

        /// <summary>
        /// Starting with no-op handlers lets the On methods raise the events without a null check.
        /// The events fire before the observer is told.
        /// </summary>
        public event Action<Worker> Started = _ => { };
        public event Action<Worker> Stopped = _ => { };
        public event Action<Worker> Completed = _ => { };

        protected virtual void OnStarted()
        {
            Started(this);
            if (WorkerObserver != null)
                WorkerObserver.OnStarted();
        }

        protected virtual void OnCompleted()
        {
            Completed(this);
            if (WorkerObserver != null)
                WorkerObserver.OnCompleted();
        }

        protected virtual void OnStopped()
        {
            Stopped(this);
            if (WorkerObserver != null)
                WorkerObserver.OnStopped();
        }


        #endregion

        protected object LockObject = new object();
    }
}
