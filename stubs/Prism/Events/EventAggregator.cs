// Replacement of Prism's Prism.Events (Prism is not served here): events are published
// synchronously on the publisher's thread, to the handlers in the order they subscribed.
using System;
using System.Collections.Generic;

namespace Prism.Events
{
    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> _events = new Dictionary<Type, EventBase>();

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (_events)
            {
                if (!_events.TryGetValue(typeof(TEventType), out var existing))
                {
                    existing = new TEventType();
                    _events[typeof(TEventType)] = existing;
                }
                return (TEventType)existing;
            }
        }
    }

    public class SubscriptionToken
    {
    }

    public abstract class EventBase
    {
        private readonly List<Delegate> _handlers = new List<Delegate>();

        protected SubscriptionToken InternalSubscribe(Delegate handler)
        {
            lock (_handlers)
            {
                // Handlers are held by strong references here, so subscribers stay alive, whereas
                // Prism's Subscribe keeps only a weak reference by default.
                _handlers.Add(handler);
            }
            // This token is not tied to the handler, whereas Prism's token unsubscribes the
            // handler when it is disposed.
            return new SubscriptionToken();
        }

        protected IEnumerable<Delegate> Handlers()
        {
            lock (_handlers)
            {
                return _handlers.ToArray();
            }
        }
    }

    public class PubSubEvent : EventBase
    {
        public SubscriptionToken Subscribe(Action action) => InternalSubscribe(action);

        public void Publish()
        {
            foreach (Action handler in Handlers())
            {
                handler();
            }
        }
    }

    public class PubSubEvent<TPayload> : EventBase
    {
        public SubscriptionToken Subscribe(Action<TPayload> action) => InternalSubscribe(action);

        public void Publish(TPayload payload)
        {
            foreach (Action<TPayload> handler in Handlers())
            {
                handler(payload);
            }
        }
    }
}
