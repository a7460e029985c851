// Stand-in for the engine's UnityEvent and UnityAction (UnityEngine.Events): runtime listeners only, never serialized.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] readonly List<Delegate> listeners = new List<Delegate>();

        protected void Add(Delegate d) { if (d != null) listeners.Add(d); }
        // A snapshot, so listeners may add listeners while being called.
        protected Delegate[] Listeners() => listeners.ToArray();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void Invoke() { foreach (UnityAction a in Listeners()) a(); }
    }
}
