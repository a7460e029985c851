/*
 * Keeps one pool per prefab, keyed by the prefab itself, so every caller that registers or asks
 * for the same prefab shares one pool. AddPool creates the pool and starts filling it in the
 * background, and Get looks it up.
 */
using System;
using Collections.Map;
using Functional.Maybe;
using UniRx;
using UniRx.Toolkit;
using UnityEngine;

namespace _TheGame.Scripts.Pools
{
    public class PoolProvider<T> where T: Component, PoolableGameObjectObservable<T> 
    {

        private readonly Map<T, GameObjectPool<T>> pools = Map.Empty<T, GameObjectPool<T>>();


        public void AddPool(T prefab, int preloadCount)
        {
            // A prefab that is already registered keeps its existing pool, and no extra preload
            // happens.
            if ( pools.ContainsKey(prefab) ) return;
            
            var pool = new PooleableGameObjectPool<T>(prefab);
            pools.Put(prefab, pool);
            
            IDisposable preloadDispose = null;
            // The subscription disposes itself when the preload completes.
            preloadDispose = pool.PreloadAsync(preloadCount, 1).Subscribe(_ => { }, () =>
            {
                preloadDispose.Dispose();
            });
        }

        /// <summary>
        /// Returns Nothing for a prefab that was never added or was removed by Clear.
        /// </summary>
        public Maybe<GameObjectPool<T>> Get(T prefab)
        {
            return pools.Get(prefab);
        }

        public void Clear()
        {
            pools.Clear();
        }
    }
}
