using System;
using UnityEngine;

namespace _TheGame.Scripts.Pools
{
    /// <summary>
    /// Emits the component once it is ready to go back to its pool.
    /// </summary>
    public interface PoolableGameObjectObservable<T> : PoolReturnable where T : Component
    {
        IObservable<T> WhenReadyToReturn();
    }
}
