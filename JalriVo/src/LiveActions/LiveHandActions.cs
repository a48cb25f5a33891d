using System;
using System.Collections.Generic;
using System.Linq;

namespace JalriVo.LiveActions {
    /// <summary>
    /// One live hand: its start state and the actions, deals and summary that followed, in order.
    /// </summary>
    public class LiveHandActions {
        public StartHandLive StartHandLive;
        public List<ILiveAction> Actions = new List<ILiveAction>();

        public long GameNumber => StartHandLive?.GameNumber ?? 0;

        public bool IsEnded => Actions.Any(x => x is SummaryLive || x is HandEndLive);

        public void Verify() {
            if (StartHandLive == null)
                throw new InvalidOperationException("First live action should be StartHand");
            StartHandLive.Verify();
            foreach (var action in Actions.OfType<IVerifiableLiveAction>()) {
                action.Verify();
            }
        }
    }

    /// <summary>
    /// Keeps the hand history of a live hand.
    /// </summary>
    public interface ILiveHandsSaver {
        void SaveLiveHh(string hh, DateTime datePlayed, string tableName, string roomName);
    }

    public interface ILiveActionPostProcessor {
        LiveHandActions Process(LiveHandActions liveActions);
    }

    public interface IHandLiveActionConverterFactory<T> {
        IHandLiveActionConveter<T> Create();
    }

    /// <summary>
    /// Turns one hand's T messages into live actions; a factory makes one per hand.
    /// </summary>
    public interface IHandLiveActionConveter<T> {
        /// <summary>
        /// The hand's live actions so far once the message is taken in, as copies the caller may
        /// change; null when the message is not of this converter's hand.
        /// </summary>
        LiveHandActions Convert(T message);
    }
}
