/*
 * Keeps this collection a converted copy of a source collection by replaying each change event
 * from it. OnInternalCollectionChanged maps every action to the matching edit at the same index
 * and converts new items with Converter, so the two lists stay aligned only if this collection is
 * changed nowhere else.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace ZenreVex.Common.Infrastructure
{
    /// <summary>
    /// Mirrors a source collection by converting each item; Converter must be set before the source
    /// changes.
    /// </summary>
    public class SyncObservableCollection<TIn, TOut> : ObservableCollection<TOut>
    {
        private readonly ObservableCollection<TIn> _internalCollection;

        public global::Common.IConverter<TIn, TOut> Converter;  //nicht vergessen die mit anzugeben!

        private void OnInternalCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    {
                        // Items are inserted at consecutive positions from NewStartingIndex; two
                        // new items at index 3 land at 3 and 4.
                        for (int i = 0; i < e.NewItems.Count; i++)
                            Insert(e.NewStartingIndex + i, Converter.Convert((TIn)e.NewItems[i]));

                        break;
                    }
                case NotifyCollectionChangedAction.Remove:
                    {
                        // Each removal shifts later items down, so the same OldStartingIndex is
                        // removed once per old item.
                        for (int i = 0; i < e.OldItems.Count; i++)
                            RemoveAt(e.OldStartingIndex);

                        break;
                    }
                case NotifyCollectionChangedAction.Replace:
                    {
                        // Overwrites in place, so the count stays the same.
                        for (int i = 0; i < e.NewItems.Count; i++)
                            this[e.NewStartingIndex + i] = Converter.Convert((TIn)e.NewItems[i]);

                        break;
                    }
                case NotifyCollectionChangedAction.Move:
                    {
                        // Moves only one item, the one at OldStartingIndex.
                        Move(e.OldStartingIndex, e.NewStartingIndex);

                        break;
                    }
                case NotifyCollectionChangedAction.Reset:
                    {
                        Clear();

                        // A Reset normally carries no items, so this usually leaves the mirror
                        // empty.
                        if (e.NewItems != null)
                        {
                            for (int i = 0; i < e.NewItems.Count; i++)
                                Add(Converter.Convert((TIn)e.NewItems[i]));
                        }

                        break;
                    }
            }
        }
    }
}
