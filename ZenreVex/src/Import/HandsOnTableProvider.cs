using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Import
{
    /// <summary>
    /// Keeps the last auto-imported hands of each table window, newest first.
    /// </summary>
    public class HandsOnTableProvider : IHandsOnTableProvider
    {
        private const int MaxHandsOnTable = 50;
        private readonly Dictionary<IntPtr, LinkedList<Hand>> _hands = new Dictionary<IntPtr, LinkedList<Hand>>();

        public HandsOnTableProvider()
        {
            // Hands arrive through the event aggregator, possibly on other threads, hence the lock
            // around every access.
            Workflow.EventAggregator.GetEvent<HandAutoImported>().Subscribe(OnHandAutoImported);
        }

        public IEnumerable<Hand> GetLastHandsOnTable(IntPtr tableHwnd)
        {
            // Returns a copy taken under the lock, so callers can enumerate it while new hands are
            // added.
            lock (_hands)
                return _hands.TryGetValue(tableHwnd, out var hands) ? hands.ToList() : new List<Hand>();
        }

        private void OnHandAutoImported(Hand hand)
        {
            var hwnd = hand.InitTableHwnd().TableHwnd;
            // A hand with no table window is not kept.
            if (hwnd == IntPtr.Zero)
                return;

            lock (_hands)
            {
                if (!_hands.TryGetValue(hwnd, out var hands))
                    _hands[hwnd] = hands = new LinkedList<Hand>();
                // Newest at the head; past 50 the oldest at the tail is dropped, so a table holds
                // at most 50 hands.
                hands.AddFirst(hand);
                if (hands.Count > MaxHandsOnTable)
                    hands.RemoveLast();
            }
        }
    }
}
