/*
 * Eases Unity's global Time.timeScale down to 0.1 and back up to 1 with coroutines run as UniRx
 * observables. At most one slow-motion sequence is held in slowMotionDisposable, and Start or Stop
 * disposes it before starting a new one. The ramps follow linear curves over unscaled time, so
 * they keep their real-time length while the game is slowed. A duration of zero enters slow motion
 * and stays there until Stop is called.
 */
using System;
using System.Collections;
using UnityEngine;
using UniRx;

namespace _TheGame.Scripts
{
    public class SlowMotionController
    {
        private const float SlowMotionTimeScale = 0.1f;

        /// <summary>
        /// These are overwritten by every Start call, and Stop reuses whatever the last Start set.
        /// </summary>
        private float EnterSlowMotionDuration = 1.2f;
        private float ExitSlowMotionDuration = 1.2f;

        private IDisposable slowMotionDisposable;

        public void Start()
        {
            Start(0, 1.2f, 1.2f);
        }

        public void Start(float duration, float enterSlowMotionDuration = 1.2f, float exitSlowMotionDuration = 1.2f)
        {
            Debug.Log("Starting Slowmotion");
            finishCurrentSlowMotionCoroutine();
            EnterSlowMotionDuration = enterSlowMotionDuration;
            ExitSlowMotionDuration = exitSlowMotionDuration;
            // The enter ramp always runs first. The timer and the exit ramp are chained after it
            // only for a positive duration.
            var slowMotionObservable = Observable.FromCoroutine(EnterSlowMotion);
            if (duration > 0)
            {
                slowMotionObservable = slowMotionObservable
                    .SelectMany(_ => Observable.Timer(TimeSpan.FromSeconds(duration)))
                    .SelectMany(_ => Observable.FromCoroutine(ExitSlowMotion));
            }
            slowMotionDisposable = slowMotionObservable.Subscribe();
        }

        private void finishCurrentSlowMotionCoroutine()
        {
            if (slowMotionDisposable != null)
            {
                // Disposing stops the running ramp and leaves timeScale wherever it was, which is
                // where the next exit ramp starts from.
                slowMotionDisposable.Dispose();
            }

        }

        public void Stop()
        {
            finishCurrentSlowMotionCoroutine();
            slowMotionDisposable = Observable.FromCoroutine(ExitSlowMotion).Subscribe();
        }

        public IEnumerator EnterSlowMotion()
        {
            var startTime = Time.unscaledTime;
            // The curve starts at 0.7 and not at the current timeScale. With a 1.2 s ramp, 0.6 s
            // in it gives 0.7 + (0.1 - 0.7) * 0.5 = 0.4.
            var animationCurve = AnimationCurve.Linear(startTime, 0.7f, startTime + EnterSlowMotionDuration, SlowMotionTimeScale);
            while (Time.timeScale > SlowMotionTimeScale)
            {
                // After the end key the curve holds at 0.1, so timeScale reaches the bound and the
                // loop stops.
                Time.timeScale = Mathf.Max(animationCurve.Evaluate(Time.unscaledTime), 0f);
                yield return new WaitForEndOfFrame();
            }
        }

        public IEnumerator ExitSlowMotion()
        {
            var startTime = Time.unscaledTime;
            // Starting from the current timeScale lets an exit ramp pick up from a partly entered
            // slow motion. If timeScale is already 1, the loop never runs.
            var animationCurve = AnimationCurve.Linear(startTime, Time.timeScale, startTime + ExitSlowMotionDuration, 1f);
            while (Time.timeScale < 1f)
            {
                Time.timeScale = Mathf.Min(animationCurve.Evaluate(Time.unscaledTime), 1f);
                yield return new WaitForEndOfFrame();
            }
        }
    }
}
