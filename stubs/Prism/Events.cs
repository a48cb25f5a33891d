// Stand-in for Microsoft.Practices.Prism.Events (Prism's event aggregator, not served on NuGet):
// as the library's default, a subscriber is held weakly; subscribers are called on the publishing thread.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Microsoft.Practices.Prism.Events
{
    /// <summary>
    /// Hands out one shared event object per event type.
    /// </summary>
    public interface IEventAggregator
    {
        TEvent GetEvent<TEvent>() where TEvent : new();
    }

    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, object> _events = new Dictionary<Type, object>();

        public TEvent GetEvent<TEvent>() where TEvent : new()
        {
            lock (_events)
            {
                if (!_events.TryGetValue(typeof(TEvent), out object e))
                    _events.Add(typeof(TEvent), e = new TEvent());
                return (TEvent)e;
            }
        }
    }

    /// <summary>
    /// An event whose Publish calls every subscriber with the payload, in subscription order. The
    /// event keeps only a weak reference to the object whose method was subscribed: once nothing
    /// else keeps it alive, it stops receiving events. Static methods are always called.
    /// </summary>
    public class CompositePresentationEvent<TPayload>
    {
        private readonly List<Subscription> _subscribers = new List<Subscription>();

        public void Subscribe(Action<TPayload> action)
        {
            if (action == null)
                throw new ArgumentNullException(nameof(action));
            lock (_subscribers)
                _subscribers.Add(new Subscription(action));
        }

        public void Unsubscribe(Action<TPayload> subscriber)
        {
            lock (_subscribers)
            {
                var index = _subscribers.FindIndex(x => x.Is(subscriber));
                if (index >= 0)
                    _subscribers.RemoveAt(index);
            }
        }

        public void Publish(TPayload payload)
        {
            var actions = new List<Action<TPayload>>();
            lock (_subscribers)
            {
                foreach (var subscription in _subscribers.ToArray())
                {
                    var action = subscription.GetAction();
                    if (action == null)
                        _subscribers.Remove(subscription);
                    else
                        actions.Add(action);
                }
            }
            foreach (var action in actions)
                action(payload);
        }

        private sealed class Subscription
        {
            private readonly WeakReference _target;
            private readonly MethodInfo _method;

            public Subscription(Action<TPayload> action)
            {
                _target = action.Target == null ? null : new WeakReference(action.Target);
                _method = action.Method;
            }

            /// <summary>
            /// Null once the subscriber has been collected.
            /// </summary>
            public Action<TPayload> GetAction()
            {
                if (_target == null)
                    return (Action<TPayload>)Delegate.CreateDelegate(typeof(Action<TPayload>), _method);
                var target = _target.Target;
                return target == null ? null : (Action<TPayload>)Delegate.CreateDelegate(typeof(Action<TPayload>), target, _method);
            }

            public bool Is(Action<TPayload> action) =>
                action != null && action.Method == _method && ReferenceEquals(action.Target, _target?.Target);
        }
    }
}
