/*
 * Pulls items one at a time from a shared enumerator, passes each to the subclass's Handle and
 * reports each to the observer. Start runs the whole loop on the calling thread. It returns only
 * after the items run out or a stop request is seen between items, and it then reports completed
 * or stopped.
 */
using System.Collections.Generic;

namespace ZenreVex.Import
{
    /// <summary>
    /// Most simple worker
    /// </summary>
    public abstract class EnumerationWorker<T> : Worker
    {
        private IEnumerationWorkerObserver<T> enumerationWorkerObserver;

        public IEnumerationWorkerObserver<T> EnumerationWorkerObserver
        {
            set
            {
                // Assigning here also sets the base WorkerObserver, so the lifecycle and per-item
                // callbacks reach the same object.
                enumerationWorkerObserver = value;
                WorkerObserver = value;
            }
            get { return enumerationWorkerObserver; }
        }

        public IEnumerator<T> Enumerator { get; set; }

        public EnumerationWorker(IEnumerator<T> enumerator)
        {
            Enumerator = enumerator;
        }

        public override void Start()
        {
            lock (LockObject)
            {
                // A start during a stop is silently ignored here, whereas the base Start throws.
                if (IsStopping == true)
                    return;

                if (EnumerationWorkerObserver != null)
                    EnumerationWorkerObserver.OnPreviewStarted();

                base.Start();
            }

            while (!StopRequested)
            {
                T item = default(T);

                // MoveNext and Current are read under one lock, so concurrent readers of the same
                // enumerator each get a distinct item. Handle runs outside the lock.
                lock (Enumerator)
                    if (Enumerator.MoveNext())
                        item = Enumerator.Current;
                    else
                        break;

                Handle(item);
                OnItemHandled(item);
            }

            if (StopRequested)
            {
                StopRequested = false;
                OnStopped();
                IsStopping = false;
                return;
            }
            else
            {
                OnCompleted();
                return;
            }
        }

        public abstract void Handle(T item);

        protected void OnItemHandled(T item)
        {
            if (EnumerationWorkerObserver != null)
                EnumerationWorkerObserver.OnItemHandled(item);
        }
    }
}
