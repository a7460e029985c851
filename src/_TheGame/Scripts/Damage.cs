/*
 * Gives a hit-dealing object a damage value, a count of hits it may still deal and one pooled
 * visual effect. Awake records the configured damage and hit count so Reset can restore them when
 * the object is reused. It also creates the effect instance under a pool root shared by all Damage
 * components. Each UseItOnce lowers the hit count, and when the count reaches exactly zero with
 * destroyOnMaxTargetsReached set, the object deactivates itself. Callers play the effect at a hit
 * point and can observe when it finishes.
 */
using System;
using UniRx;
using UnityEngine;
using UniRx.Triggers;
using _TheGame.Scripts.FX;

namespace _TheGame.Scripts
{
    public class Damage : MonoBehaviour
    {
        public float damagePoints;
        /// <summary>
        /// Reactive so the subscription made in Awake sees every change; the value set here or in
        /// the inspector is the one Reset restores.
        /// </summary>
        public UniRx.IntReactiveProperty PossibleHitsLeft = new UniRx.IntReactiveProperty(1);
        public GameObject damageEffect;

        public bool destroyOnMaxTargetsReached = true;

        private IPlayableEffect damageEffectInstance;

        private float originalDamagePoints;
        private int originalDmgCount;

        /// <summary>
        /// Static, so one pool root holds the effects of every Damage instance; it is named after
        /// whichever instance creates it first.
        /// </summary>
        private static Transform RootGameObjectForEffects;

        public void Reset()
        {
            transform.localScale = Vector3.one;
            PossibleHitsLeft.Value = originalDmgCount;
            damagePoints = originalDamagePoints;
        }

        public IObservable<bool> FinishedPlayingFX()
        {
            // Returns null when no effect instance exists.
            return damageEffectInstance?.FinishedPlaying();
        }

        private void Awake()
        {
            InstantiateDamageFX();

            originalDamagePoints = damagePoints;
            originalDmgCount = PossibleHitsLeft.Value;

            // AddTo(this) ties the subscription to this component, so it is disposed when the
            // GameObject is destroyed.
            PossibleHitsLeft
                .Where((left) => left == 0 && destroyOnMaxTargetsReached)
                .Subscribe(_ => gameObject.SetActive(false))
                .AddTo(this);
        }

        private void InstantiateDamageFX()
        {
            if (RootGameObjectForEffects == null)
            {
                RootGameObjectForEffects = new GameObject().transform;
                RootGameObjectForEffects.name = "[Pool] DamageFX for " + gameObject.transform.name;
            }

            if (damageEffectInstance == null)
            {
                var instance = Instantiate(damageEffect);
                instance.transform.parent = RootGameObjectForEffects;
                damageEffectInstance = instance.GetComponent<IPlayableEffect>();

                // The instantiated object stays under the pool root even when this throws.
                if (damageEffectInstance == null)
                {
                    throw new NotImplementedException("El efecto no implementa IPlayableEffect");
                }
            }
        }

        /// <summary>
        /// Returns true if still hits are available, false otherwise. It decreases it too.
        /// </summary>
        /// <returns></returns>
        public bool UseItOnce()
        {
            // The check runs before the decrement. With 1 hit left this returns true and the count
            // becomes 0, which deactivates the object through the Awake subscription; with 0 left
            // it returns false.
            var result = PossibleHitsLeft.Value >= 1;
            PossibleHitsLeft.Value--;

            return result;
        }

        internal void playDamageEffect(Vector3 position)
        {
            damageEffectInstance.PlayEffect(position);
        }
    }
}
