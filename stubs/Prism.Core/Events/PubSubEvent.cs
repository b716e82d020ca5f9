// Stand-in for Prism's event aggregator (Prism.Events), written from the program's calls.
using System;
using System.Collections.Generic;

namespace Prism.Events
{
    /// <summary>
    /// Only PublisherThread exists here, while Prism's ThreadOption also offers UIThread and
    /// BackgroundThread.
    /// </summary>
    public enum ThreadOption
    {
        PublisherThread
    }

    public sealed class SubscriptionToken
    {
    }

    public abstract class EventBase
    {
    }

    /// <summary>
    /// An event with a payload: subscribers are called on the publisher's thread, in the order
    /// they subscribed, when their filter accepts the payload.
    /// </summary>
    public class PubSubEvent<TPayload> : EventBase
    {
        private readonly List<(Action<TPayload> Action, Predicate<TPayload> Filter, SubscriptionToken Token)> subscriptions = new();

        public SubscriptionToken Subscribe(Action<TPayload> action)
        {
            return Subscribe(action, ThreadOption.PublisherThread, false, null);
        }

        /// <summary>
        /// This stub ignores threadOption and keepSubscriberReferenceAlive and always holds the
        /// action strongly; Prism, given false, keeps only a weak reference to the subscriber.
        /// </summary>
        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive, Predicate<TPayload> filter)
        {
            ArgumentNullException.ThrowIfNull(action);
            var token = new SubscriptionToken();
            lock (subscriptions)
            {
                subscriptions.Add((action, filter, token));
            }
            return token;
        }

        public void Publish(TPayload payload)
        {
            (Action<TPayload> Action, Predicate<TPayload> Filter, SubscriptionToken Token)[] current;
            lock (subscriptions)
            {
                current = subscriptions.ToArray();
            }
            foreach (var subscription in current)
            {
                if (subscription.Filter == null || subscription.Filter(payload))
                {
                    subscription.Action(payload);
                }
            }
        }
    }

    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    /// <summary>
    /// Holds one instance of each event type.
    /// </summary>
    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> events = new();

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (events)
            {
                if (!events.TryGetValue(typeof(TEventType), out var existing))
                {
                    existing = new TEventType();
                    events[typeof(TEventType)] = existing;
                }
                return (TEventType)existing;
            }
        }
    }
}
