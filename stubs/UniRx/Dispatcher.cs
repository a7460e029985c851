// Stand-in for UniRx's main-thread dispatcher (UniRx): a hidden object whose Update drives timers and preloads on scaled frames.
using System;
using System.Collections.Generic;
using System.Reactive.Disposables;
using UnityEngine;

namespace UniRx
{
    internal sealed class RxDispatcher : MonoBehaviour
    {
        private static RxDispatcher current;
        private readonly List<Func<bool>> jobs = new List<Func<bool>>();

        // Created on first use; made again after the engine destroyed it (a new run), dropping the old run's jobs.
        internal static RxDispatcher Instance
        {
            get
            {
                if (current == null)
                {
                    var go = new GameObject("UniRx Dispatcher");
                    DontDestroyOnLoad(go);
                    current = go.AddComponent<RxDispatcher>();
                }
                return current;
            }
        }

        // Calls step once a frame from the next frame on, until it returns false or the handle is disposed.
        internal static IDisposable Schedule(Func<bool> step)
        {
            int frame = Time.frameCount;
            bool stopped = false;
            Instance.jobs.Add(() => !stopped && (Time.frameCount == frame || (step() && !stopped)));
            return Disposable.Create(() => stopped = true);
        }

        private void Update()
        {
            foreach (var job in jobs.ToArray())
            {
                if (!job()) jobs.Remove(job);
            }
        }
    }
}
