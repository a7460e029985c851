/*
 * Plays every ParticleSystem on this object and its children as one effect at a given position,
 * and signals completion through FinishedPlaying. Init, run from Awake, collects the systems,
 * hides the object and subscribes a per-frame check that runs only while isPlaying. When no system
 * is still playing, Finish clears isPlaying and sets finished to true. StopEffect and OnDisable
 * also go through Finish, and PlayEffect stops any run in progress before starting again.
 */
using System;
using System.Collections;
using System.Linq;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

namespace _TheGame.Scripts.FX
{
    public class ParticlesFx : MonoBehaviour, IPlayableEffect
    {
        public ParticleSystem[] ParticleSystems { get; private set; }

        private bool isPlaying;
        /// <summary>
        /// As a reactive property, it emits only when the value changes and replays its current
        /// value to new subscribers.
        /// </summary>
        private readonly BoolReactiveProperty finished = new BoolReactiveProperty(false);
        private IObservable<Unit> disableWhenFinishCoroutine;
        private IDisposable disableWhenFinishDisposable;

        public virtual void PlayEffect(Vector3 position)
        {
            if (isPlaying) {
                StopEffect();
            }

            isPlaying = true;
            gameObject.SetActive(true);
            // Resetting to false first means the next Finish changes the value again, so
            // subscribers get a fresh true for this run.
            finished.Value = false;

            gameObject.transform.position = position;
            foreach (var ps in ParticleSystems) {
                ps.Play();
            }
        }

        /// <summary>
        /// Polls every 0.2 s, waiting for the end of each frame, until no system reports playing,
        /// then calls Finish. With an empty array, it ends after the first poll.
        /// </summary>
        public IEnumerator disableWhenFinish()
        {
            int numberOfParts = ParticleSystems.Length;
            bool playing = true;
            while (playing) {
                yield return new WaitForSeconds(0.2f);
                yield return new WaitForEndOfFrame();
                playing = false;
                for (int i = 0; i < numberOfParts; i++) {
                    if (ParticleSystems[i].isPlaying) {
                        playing = true;
                        break;
                    }
                }
            }
            Finish();
            yield return null;
        }

        /// <summary>
        /// Returns at the first system still playing; when none are playing, or the array is empty,
        /// it calls Finish.
        /// </summary>
        public void DisableWhenFinishUpdate()
        {
            foreach (var ps in ParticleSystems) {
                if (ps.isPlaying) {
                    return;
                }
            }
            Finish();
        }

        private void Finish()
        {
            isPlaying = false;
            finished.Value = true;
            disableWhenFinishDisposable?.Dispose();
        }

        private void Awake()
        {
            Init();
        }

        protected virtual void Init()
        {
            ParticleSystems = gameObject.GetComponentsInChildren<ParticleSystem>();
            // Hidden straight after collecting the systems, so the effect stays invisible until
            // PlayEffect reactivates it.
            gameObject.SetActive(false);

            disableWhenFinishCoroutine = Observable.FromCoroutine(disableWhenFinish);

            // AddTo ends this subscription when the GameObject is destroyed; Update events arrive
            // only while the object is active.
            gameObject.UpdateAsObservable()
                .Where(_ => isPlaying)
                .Subscribe(_ => DisableWhenFinishUpdate())
                .AddTo(gameObject);
        }


        public IObservable<bool> FinishedPlaying()
        {
            // Emits only true. Because the current value is replayed, subscribing after a run has
            // finished yields true at once.
            return finished.Where(hasFinished => hasFinished);
        }

        private void OnDisable()
        {
            Finish();
        }

        public void StopEffect()
        {
            Finish();

            foreach (var ps in ParticleSystems) {
                ps.Stop();
                ps.Clear(); //needed to turn OFF over time particles emission
            }

            // Deactivating runs OnDisable, and its second Finish emits nothing new because
            // finished is already true.
            gameObject.SetActive(false);
        }
    }
}
