/*
 * Pooled projectile whose return to the pool is signalled by deactivation: its helper turns each
 * OnDisable into a ready-to-return event. Reset restores the start colour and the damage for
 * reuse.
 */
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using _TheGame.Scripts.Pools;

namespace _TheGame.Scripts
{
    [RequireComponent(typeof(Damage))]
    public class Shot : MonoBehaviour, PoolableGameObjectObservable<Shot>, PoolReturnable
    {
        public ParticleSystem shotParticleSystem;
        private BoolReactiveProperty readyToReturn;
        public Damage Damage { get; private set; }

        private PoolableObjectHelper<Shot> poolableHelper;
        private ParticleSystem.MinMaxGradient defaultColor;
        
        protected void Awake()
        {
            poolableHelper = new PoolableObjectHelper<Shot>(this,
                gameObject.OnDisableAsObservable().Select(_ => this));
            // Captures the start colour in Awake so Reset can restore it after any later change.
            defaultColor = new ParticleSystem.MinMaxGradient(shotParticleSystem.main.startColor.color);
            Damage = GetComponent<Damage>();
        }
        
        public void Reset()
        {
            var particleSystemMainModule = shotParticleSystem.main;
            // The main module is a struct, but its setters write through to the particle system,
            // so assigning on the local copy takes effect.
            particleSystemMainModule.startColor = defaultColor;
            Damage.Reset();
        }

        public void ReturnToPool()
        {
            poolableHelper.ReturnToPool();
        }

        public IObservable<Shot> WhenReadyToReturn()
        {
            return poolableHelper.WhenReadyToReturn();
        }
    }
}
