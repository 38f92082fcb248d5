// Stand-in for Prism.Core (Prism.Events): an event aggregator holding one event object per event
// type, and publish/subscribe events that call their subscribers on the publisher's thread, on the
// thread of the synchronization context the subscriber had (the UI thread), or on the thread pool.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Prism.Events
{
    public enum ThreadOption
    {
        PublisherThread,
        UIThread,
        BackgroundThread
    }

    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> m_events = new Dictionary<Type, EventBase>();

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (m_events)
            {
                EventBase existing;
                if (!m_events.TryGetValue(typeof(TEventType), out existing))
                {
                    existing = new TEventType();
                    m_events[typeof(TEventType)] = existing;
                }
                return (TEventType)existing;
            }
        }
    }

    public abstract class EventBase
    {
    }

    public class PubSubEvent<TPayload> : EventBase
    {
        private class Subscription
        {
            public Action<TPayload> Action;
            public ThreadOption ThreadOption;
            public SynchronizationContext Context;
        }

        private readonly List<Subscription> m_subscriptions = new List<Subscription>();

        public void Subscribe(Action<TPayload> action)
        {
            Subscribe(action, ThreadOption.PublisherThread);
        }

        public void Subscribe(Action<TPayload> action, ThreadOption threadOption)
        {
            lock (m_subscriptions)
            {
                m_subscriptions.Add(new Subscription
                {
                    Action = action,
                    ThreadOption = threadOption,
                    Context = SynchronizationContext.Current
                });
            }
        }

        public void Unsubscribe(Action<TPayload> action)
        {
            lock (m_subscriptions)
            {
                // Delegates made from the same method group on the same target compare equal.
                m_subscriptions.RemoveAll(s => s.Action.Equals(action));
            }
        }

        public void Publish(TPayload payload)
        {
            Subscription[] subscriptions;
            lock (m_subscriptions)
            {
                subscriptions = m_subscriptions.ToArray();
            }
            foreach (Subscription s in subscriptions)
            {
                Action<TPayload> action = s.Action;
                switch (s.ThreadOption)
                {
                    case ThreadOption.UIThread:
                        if (s.Context != null && s.Context != SynchronizationContext.Current)
                            s.Context.Post(_ => action(payload), null);
                        else
                            action(payload);
                        break;
                    case ThreadOption.BackgroundThread:
                        ThreadPool.QueueUserWorkItem(_ => action(payload));
                        break;
                    default:
                        action(payload);
                        break;
                }
            }
        }
    }
}
