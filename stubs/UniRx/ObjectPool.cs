// Stand-in for UniRx.Toolkit's ObjectPool<T> (UniRx): a queue of inactive components, preloaded over frames by the dispatcher.
using System;
using System.Collections.Generic;
using UnityEngine;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx.Toolkit
{
    public abstract class ObjectPool<T> where T : Component
    {
        private readonly Queue<T> pool = new Queue<T>();

        protected abstract T CreateInstance();

        protected virtual void OnBeforeRent(T instance) => instance.gameObject.SetActive(true);

        protected virtual void OnBeforeReturn(T instance) => instance.gameObject.SetActive(false);

        public T Rent()
        {
            var instance = pool.Count > 0 ? pool.Dequeue() : CreateInstance();
            OnBeforeRent(instance);
            return instance;
        }

        public void Return(T instance)
        {
            OnBeforeReturn(instance);
            pool.Enqueue(instance);
        }

        // Creates nothing during Subscribe: from the next frame on, perFrame instances a frame go into the pool;
        // after the last one it emits once and completes.
        public IObservable<Unit> PreloadAsync(int preloadCount, int perFrame) => Rx.Create<Unit>(o =>
        {
            int made = 0;
            return RxDispatcher.Schedule(() =>
            {
                for (int i = 0; i < perFrame && made < preloadCount; i++, made++) Return(CreateInstance());
                if (made < preloadCount) return true;
                o.OnNext(Unit.Default);
                o.OnCompleted();
                return false;
            });
        });
    }
}
