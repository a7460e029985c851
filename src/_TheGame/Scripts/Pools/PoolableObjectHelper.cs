/*
 * Lets a poolable component signal its own return: ReturnToPool pushes the component into a
 * subject, and WhenReadyToReturn exposes that subject merged with an optional external observable.
 */
using System;
using UniRx;
using UnityEngine;

namespace _TheGame.Scripts.Pools
{
    public class PoolableObjectHelper<T> : PoolableGameObjectObservable<T>
        where T : Component

    {
        private T rentable;
        private Subject<T> readyToReturn;
        private IObservable<T> whenReadyToReturn;

        public PoolableObjectHelper(T rentable, IObservable<T> observable) 
        {
            this.rentable = rentable;
            this.readyToReturn = new Subject<T>();
            this.whenReadyToReturn = readyToReturn;
            if (observable != null)
            {
                // With an extra source, an emission from either the helper or that source triggers
                // a return.
                this.whenReadyToReturn = this.whenReadyToReturn.Merge(observable);
            }
        }
        
        public PoolableObjectHelper(T rentable) : this(rentable, null)
        {
        }

        public void ReturnToPool()
        {
            readyToReturn.OnNext(rentable);
        }

        public virtual IObservable<T> WhenReadyToReturn()
        {
            return whenReadyToReturn;
        }
    }
}
