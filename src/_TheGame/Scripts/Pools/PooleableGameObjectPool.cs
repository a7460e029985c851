/*
 * Pool for components that signal when they are ready to return: each new instance's signal is
 * wired to Return, and the subscription ends when that instance's GameObject is destroyed.
 */
using _TheGame.Scripts.FX;
using UniRx;
using UnityEngine;

namespace _TheGame.Scripts.Pools
{
	public class PooleableGameObjectPool<T>: GameObjectPool<T> 
		where T : Component,PoolableGameObjectObservable<T>
	{

		public PooleableGameObjectPool(T prefab): this(prefab, null)
		{
			
		}
		
		public PooleableGameObjectPool(T prefab, Transform parent): base(prefab,parent)
		{
			
		}
		
		protected override T CreateInstance()
		{
			var instance = base.CreateInstance();
			instance.WhenReadyToReturn().Subscribe((T item) =>
			{
				this.Return(item);
			}).AddTo(instance.gameObject);
			return instance;
		}
	}
}
