/*
 * Runs the enumeration loop on several pool tasks that share one enumerator, so Start returns once
 * the tasks are launched rather than when the work ends. Each task pulls items under a lock on the
 * enumerator until the enumerator is exhausted or a stop is requested. A continuation on each task
 * keeps the tasks list down to the ones still running.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ZenreVex.Common;

namespace ZenreVex.Import
{
    /// <summary>
    /// Multithreaded version of <see cref="EnumerationWorker{T}"/>
    /// </summary>
    public abstract class EnumerationWorkerThreaded<T> : EnumerationWorker<T>
    {
        private readonly int threadsCount;
        private List<Task> tasks;
        /// <summary>
        /// Set by any faulted task and cleared when the last task reports, so one failure turns the
        /// whole run into a stop.
        /// </summary>
        private bool isFaulted;

        protected EnumerationWorkerThreaded(IEnumerator<T> enumerator, int threadsCount) : base(enumerator)
        {
            this.tasks = new List<Task>();
            this.threadsCount = threadsCount;
        }

        public override void Start()
        {
            if (WorkerObserver != null)
                WorkerObserver.OnPreviewStarted();

            if (this.IsStopping == true)
                throw new InvalidOperationException("Tying to start EnumerationWorker while it is stopping");

            // Launches threadsCount tasks 100 ms apart. With a count of zero no task runs, and
            // only OnStarted is reported.
            for (int i = 0; i < threadsCount; i++)
            {
                System.Threading.Thread.Sleep(100);

                // Adding the task and attaching its continuation under the lock that
                // OnTaskCompleted also takes ensures a fast task is already in the list when its
                // continuation removes it.
                lock (tasks)
                {
                    var task = Task.Factory.StartNew(WorkerThread);
                    tasks.Add(task);
                    task.ContinueWith(OnTaskCompleted);
                }
            }

            OnStarted();
        }

        public void WorkerThread()
        {
            while (!StopRequested)
            {
                T item;
                lock (Enumerator)
                    if (Enumerator.MoveNext())
                        item = Enumerator.Current;
                    else
                        break;

                Handle(item);
                OnItemHandled(item);
            }
        }

        /// <summary>
        /// Runs after each task, including faulted ones; only the last task to finish reports stop
        /// or completion. A faulted task's exception is logged, and the run then ends as stopped.
        /// </summary>
        public void OnTaskCompleted(Task task)
        {
            lock (tasks)
            {
                tasks.Remove(task);
                if (task.IsFaulted)
                {
                    LogSessions.Main.LogException("Worker thread failed", task.Exception);
                    isFaulted = true;
                }

                if (tasks.Count == 0)
                {
                    if (StopRequested || isFaulted)
                    {
                        StopRequested = false;
                        isFaulted = false;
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
            }
        }
    }
}
