/*
 * A component that can be returned to a pool and signals when it is ready.
 */
using System;
using System.Dynamic;
using UniRx;
using UnityEngine;

namespace _TheGame.Scripts.Pools
{
	public interface PoolableGameObjectObservable<out T> : PoolReturnable where T : Component
	{
		IObservable<T> WhenReadyToReturn();
	}
}
