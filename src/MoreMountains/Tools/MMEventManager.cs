// The MoreMountains Tools library's code, written here from how the game calls it.
using System;
using System.Collections.Generic;

namespace MoreMountains.Tools
{
    /// <summary>
    /// Keeps one list of listeners per event type and delivers each triggered event to the
    /// listeners of its type, in the order they subscribed.
    /// </summary>
    public static class MMEventManager
    {
        private static readonly Dictionary<Type, List<MMEventListenerBase>> subscribersList =
            new Dictionary<Type, List<MMEventListenerBase>>();

        /// <summary>
        /// A listener already subscribed to the type is not added twice.
        /// </summary>
        public static void AddListener<MMEvent>(MMEventListener<MMEvent> listener)
        {
            var eventType = typeof(MMEvent);
            if (!subscribersList.TryGetValue(eventType, out var subscribers))
            {
                subscribers = new List<MMEventListenerBase>();
                subscribersList[eventType] = subscribers;
            }
            if (!subscribers.Contains(listener))
            {
                subscribers.Add(listener);
            }
        }

        /// <summary>
        /// Removing a listener that is not subscribed does nothing.
        /// </summary>
        public static void RemoveListener<MMEvent>(MMEventListener<MMEvent> listener)
        {
            if (subscribersList.TryGetValue(typeof(MMEvent), out var subscribers))
            {
                subscribers.Remove(listener);
            }
        }

        /// <summary>
        /// Delivers to a copy of the list taken before the first call, so listeners may subscribe
        /// or unsubscribe while the event is being delivered.
        /// </summary>
        public static void TriggerEvent<MMEvent>(MMEvent newEvent)
        {
            if (!subscribersList.TryGetValue(typeof(MMEvent), out var subscribers))
            {
                return;
            }
            foreach (var subscriber in subscribers.ToArray())
            {
                ((MMEventListener<MMEvent>) subscriber).OnMMEvent(newEvent);
            }
        }
    }
}
