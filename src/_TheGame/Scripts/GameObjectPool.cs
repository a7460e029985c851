/*
 * Pools instances of a prefab component on top of UniRx's ObjectPool, parents them under one
 * hierarchy node and tracks which ones are rented. The rent and return hooks keep objectsRented in
 * step, and the public Return checks that flag so only a rented instance goes back to the base
 * pool.
 */
using System;
using Collections.Map;
using UniRx.Toolkit;
using UnityEngine;

namespace _TheGame.Scripts
{
	public class GameObjectPool<T> : ObjectPool<T> where T : Component
	{

		[SerializeField]
		private readonly T prefab;
		
		[SerializeField]
		private readonly Transform hierarchyParent;
		
		private Action<T,GameObjectPool<T>> afterInstantiateAction;
		
		/// <summary>
		/// Maps each instance to its rented flag: false on creation and after return, and true from
		/// rent until return.
		/// </summary>
		private Map<T,bool> objectsRented = Map.Empty<T,bool>();

		public GameObjectPool(T prefab,Transform hierarchyParent)
		{
			this.prefab = prefab;
			this.hierarchyParent = hierarchyParent;
			// Without a parent, an empty GameObject at the origin, named after the prefab, holds
			// the instances.
			if (this.hierarchyParent == null)
			{
				var parent = new GameObject().transform;
				parent.gameObject.name = "[GENERIC POOL]" + prefab.name;
				parent.position = Vector3.zero;
				this.hierarchyParent = parent;
			}
		}
		
		public GameObjectPool(T prefab,Transform hierarchyParent, Action<T,GameObjectPool<T>> afterInstantiate): this(prefab,hierarchyParent)
		{
			this.afterInstantiateAction = afterInstantiate;
		}
		
		public GameObjectPool(T prefab):this(prefab,hierarchyParent:null)
		{}

		protected override T CreateInstance()
		{
			
			var instance = MonoBehaviour.Instantiate(prefab);
			instance.transform.SetParent(this.hierarchyParent, true);
			objectsRented.Put(instance,false);
			if (afterInstantiateAction != null)
			{
				afterInstantiateAction(instance,this);
			}
			return instance.GetComponent<T>();
		}
		
		protected override void OnBeforeReturn(T instance)
		{
			base.OnBeforeReturn(instance);
			objectsRented.Put(instance, false);
			instance.gameObject.transform.parent = this.hierarchyParent;
		}
		
		public void Return(T instance)
		{
			// An instance that was already returned reads false here, so returning it a second
			// time does nothing.
			if (objectsRented.Get(instance).Value)
			{
				base.Return(instance);
				this.objectsRented.Put(instance, false);
			}
		}

		protected override void OnBeforeRent(T instance)
		{
			base.OnBeforeRent(instance);
			objectsRented.Put(instance, true);
		}
	}
}
