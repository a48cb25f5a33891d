using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Threading;

namespace ZenreVex.Common.Infrastructure
{
    /// <summary>
    /// An ObservableCollection that may be changed from any thread: each change runs on the
    /// dispatcher of the thread that created it, so bound views are notified there.
    /// </summary>
    public class ThreadSafeObservableCollection<T> : ObservableCollection<T>
    {
        private readonly Dispatcher _dispatcher = Dispatcher.CurrentDispatcher;

        public ThreadSafeObservableCollection(List<T> items = null) : base(items ?? new List<T>())
        {
        }

        protected override void InsertItem(int index, T item) => Run(() => base.InsertItem(index, item));

        protected override void RemoveItem(int index) => Run(() => base.RemoveItem(index));

        protected override void SetItem(int index, T item) => Run(() => base.SetItem(index, item));

        protected override void MoveItem(int oldIndex, int newIndex) => Run(() => base.MoveItem(oldIndex, newIndex));

        protected override void ClearItems() => Run(() => base.ClearItems());

        private void Run(Action action)
        {
            if (_dispatcher.CheckAccess())
                action();
            else
                _dispatcher.Invoke(action);
        }
    }
}
