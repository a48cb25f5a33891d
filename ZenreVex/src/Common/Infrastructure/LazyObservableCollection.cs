using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ZenreVex.DataView;

namespace ZenreVex.Common.Infrastructure
{
    /// <summary>
    /// Base for a collection that appends items one at a time from a key list, using prepared
    /// values first and calling LoadItem for the rest. LoadedItemIndex is the position of the last
    /// consumed key or value, -1 when none.
    /// </summary>
    public abstract class LazyObservableCollection<TKey, TValue> : ThreadSafeObservableCollection<TValue>
    {
        public bool BreakOnFails = true;
        public bool CancelLoadingRequested;

        private readonly List<TKey> _allKeys;
        private readonly List<TValue> _cachedValues;  //if it comes with values then they are all prepared, no io operation is required to fetch it
        private readonly global::Common.SessionAdvanced _log;
        private readonly object _locker = new object();

        private int _loadedItemIndex = -1;
        public int LoadedItemIndex { get => _loadedItemIndex; private set => _loadedItemIndex = value; }

        protected LazyObservableCollection(List<TKey> keys, List<TValue> initialValues = null, global::Common.SessionAdvanced log = null)
            : base(initialValues)
        {
            _allKeys = keys;
            _cachedValues = initialValues;
            _log = log ?? LogSessions.Main;

            // Prepared values are already in the base collection, so the index starts at their
            // last position; with 3 values it is 2.
            if (initialValues != null)
                LoadedItemIndex = initialValues.Count - 1;
        }

        /// <summary>
        /// load next batch of items to collection
        /// if you want to unload items use recreate instead
        /// </summary>
        public async Task<int> LoadNextAsync(int count)
        {
            int loaded = 0;
            int loopLimiter = 0;

            CancelLoadingRequested = false;

            while (HasItemsToLoad() && loaded < count)
            {
                // Stops after count * 2 attempts so that items which keep loading as null cannot
                // hold the loop forever; with count 5 it gives up after 10 tries.
                if (BreakOnFails && loopLimiter >= count * 2)
                {
                    break;
                }

                // Lets another caller stop the batch between items; the flag is reset on every
                // exit so it never carries over to the next batch.
                if (CancelLoadingRequested)
                {
                    CancelLoadingRequested = false;
                    break;
                }

                var next = await LoadNextAsync();
                if (next != null)
                    loaded++;

                loopLimiter++;
            }

            CancelLoadingRequested = false;

            return loaded;
        }

        /// <summary>
        /// retrun true if the list of loaded objects is less than the list of keys that were passed on class creation
        /// </summary>
        public bool HasItemsToLoad()
        {
            // True while either the prepared values or the keys reach past the current index.
            return (_cachedValues != null && _cachedValues.Count > LoadedItemIndex + 1) || _allKeys.Count > LoadedItemIndex + 1;
        }

        public abstract TValue LoadItem(TKey key);

        /// <summary>
        /// load next observableCollection item to collection
        /// if you want to unload items use recreate instead
        /// </summary>
        public virtual async Task<TValue> LoadNextAsync()
        {
            // Prepared values take priority over keys and need no background work.
            if (_cachedValues != null && _cachedValues.Count > LoadedItemIndex + 1)
            {
                var itemToAdd = _cachedValues[LoadedItemIndex + 1];

                // A null value is skipped but still advances the index, so a bad entry is passed
                // over rather than retried.
                if (itemToAdd != null)
                    this.Add(itemToAdd);

                LoadedItemIndex++;

                return itemToAdd;
            }

            if (_allKeys.Count > LoadedItemIndex + 1)
            {
                // LoadItem runs on a pool thread; it reads the index before it is incremented, so
                // two overlapping calls could load the same key.
                var value = await Task<TValue>.Factory.StartNew(LoadItemSave);

                if (value != null)
                    this.Add(value);

                // Incremented only after the await, so LoadItemSave sees the index of the key
                // still to load.
                LoadedItemIndex++;  //update the LoadedItemIndex on the async code completion

                return value;
            }

            // Nothing left to load; callers treat the default value as no item.
            return default(TValue);
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            // Reset so that the next load starts again from the first key or prepared value.
            LoadedItemIndex = -1;
        }

        /// <summary>
        /// Wraps LoadItem so that a failing key is logged as a warning and turns into a default
        /// value instead of faulting the task.
        /// </summary>
        private TValue LoadItemSave()
        {
            try
            {
                return LoadItem(_allKeys[LoadedItemIndex + 1]);
            }
            catch (Exception ex)
            {
                _log?.LogExceptionUnique($"in {GetType().Name}.LoadNextAsync", ex, GetType().Name, Gurock.SmartInspect.Level.Warning);
                return default(TValue);
            }
        }
    }
}
