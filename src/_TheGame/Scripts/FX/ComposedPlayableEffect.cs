/*
 * Combines several playable effects into one, playing and stopping them in the order they were
 * added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace _TheGame.Scripts.FX {

    public class ComposedPlayableEffect : IPlayableEffect {
        private IObservable<bool> whenFinishedPlaying;
        private List<IPlayableEffect> effects = new List<IPlayableEffect>();

        /// <summary>
        /// The finish signal comes from the first effect added unless a later one is added as
        /// primary, and the last primary wins: adding A, then B as primary, then C reports B's
        /// signal. With no effects, FinishedPlaying returns null.
        /// </summary>
        public void AddEffect(IPlayableEffect effect, bool primaryObservable) {
            effects.Add(effect);
            if (primaryObservable || effects.Count == 1) {
                whenFinishedPlaying = effect.FinishedPlaying();                
            }
        }

        public void AddEffect(IPlayableEffect effect) {
            AddEffect(effect, primaryObservable: false);
        }
        
        public IObservable<bool> FinishedPlaying() {
            return whenFinishedPlaying;
        }

        public virtual void PlayEffect(Vector3 worldPosition) {
            for(int count=effects.Count, i=0; i<count; i++) {
                effects[i].PlayEffect(worldPosition);                
            }
        }

        public virtual void StopEffect() {
            for(int count=effects.Count, i=0; i<count; i++) {
                effects[i].StopEffect();                
            }
        }
    }
}
