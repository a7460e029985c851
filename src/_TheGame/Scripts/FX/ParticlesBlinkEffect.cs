/*
 * Makes a particle system blink by swapping its color-over-lifetime gradient between the original
 * and a fully transparent one, beginning a set delay after PlayEffect and speeding up with each
 * swap. A timer subscribed in PlayEffect turns isActive on, and a FixedUpdate subscription made in
 * the constructor checks on each physics step whether the next blink is due. StopEffect turns
 * isActive off, cancels a pending timer and restores the original gradient.
 */
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
namespace _TheGame.Scripts.FX {

    public class ParticlesBlinkEffect : IPlayableEffect {
        /// <summary>
        /// Drives both the blink check and FinishedPlaying; a ReactiveProperty notifies only when
        /// its value actually changes.
        /// </summary>
        private readonly BoolReactiveProperty isActive = new BoolReactiveProperty(false);
        private readonly Gradient[] blinkColors = new Gradient[2];
        private const int ORIGINAL_GRADIENT = 0;
        private const int FADED_GRADIENT = 1;
        private const float MIN_BLINK_TIME = 0.2f;
        private const float DEFAULT_BLINK_TIME = 0.5f;
        private float timeToStartBlinking;
        private float blinkTimeInterval;
        private float nextBlink;
        private int timesBlinked;
        private readonly ParticleSystem particleSystem;
        private IObservable<long> startBlinkingTimer;
        private IDisposable blinkTimerDisposable;

        public ParticlesBlinkEffect(ParticleSystem particleSystem, float timeToStartBlinking, float blinkTimeInterval) {
            this.timeToStartBlinking = timeToStartBlinking;
            this.particleSystem = particleSystem;
            this.blinkTimeInterval = blinkTimeInterval;
            init();
        }

        public ParticlesBlinkEffect(ParticleSystem particleSystem, float timeToStartBlinking)
            : this(particleSystem, timeToStartBlinking, DEFAULT_BLINK_TIME) {
        }

        private void init() {
            // Captured once, so the gradient in place at construction is the one every stop
            // restores.
            blinkColors[ORIGINAL_GRADIENT] = getCurrentColor();
            blinkColors[FADED_GRADIENT] = GetMinMaxFadedGradient();
            // Observable.Timer is cold: each subscription made in PlayEffect starts its own
            // countdown from that moment.
            startBlinkingTimer = Observable.Timer(TimeSpan.FromSeconds(timeToStartBlinking));
            particleSystem.FixedUpdateAsObservable()
                .Subscribe(_ => UpdateColor())
                .AddTo(particleSystem);
        }

        private Gradient getNextColor() {
            // Even counts pick the original gradient and odd ones the faded one; StartBlinking
            // leaves the count at 1 and each blink increments it before this read, so the first
            // blink shows the original (count 2) and the second the faded one (count 3).
            var next = timesBlinked % 2;
            return blinkColors[next];
        }

        private void setColor(Gradient color) {
            var colorOverLifeTime = particleSystem.colorOverLifetime;
            colorOverLifeTime.color = color;
        }

        //assumes that the color over lifecycle is not random
        private Gradient getCurrentColor() {
            return particleSystem.colorOverLifetime.color.gradient;
        }

        private void OnDestroy() {
            if (particleSystem != null) {
                restoreColor();
            }
        }

        private bool isTimeToBlink() {
            return isActive.Value && Time.time >= nextBlink;
        }

        private void StartBlinking() {
            // A timer firing while already blinking changes nothing, so blinking continues at its
            // current pace.
            if (!isActive.Value) {
                timesBlinked = 0;            
                isActive.Value = true;
                setNextBlinkTime();
            }
        }

        private void UpdateColor() {
            if (isTimeToBlink()) {
                setNextBlinkTime();
                var nextColor = getNextColor();
                setColor(nextColor);
            }
        }

        public void StopBlinking() {
            isActive.Value = false;
            blinkTimerDisposable?.Dispose();
            restoreColor();
        }

        private void restoreColor() {
            var color = blinkColors[ORIGINAL_GRADIENT];
            setColor(color);
        }

        private Gradient GetMinMaxFadedGradient() {
            var minMaxFadedGradient = new Gradient();
            
            // A single blue color key with both alpha keys at zero makes the particles fully
            // transparent over their whole lifetime.
            minMaxFadedGradient.SetKeys(
                new GradientColorKey[] { 
                    new GradientColorKey(Color.blue, 0f)
                },
                new GradientAlphaKey[] {
                    new GradientAlphaKey(0f, 0f),
                    new GradientAlphaKey(0f, 1f)
                }
            );
            return minMaxFadedGradient;
        }

        private void setNextBlinkTime() {
            // Each interval is blinkTimeInterval times 0.95 to the power of the count, floored at
            // MIN_BLINK_TIME: with the default 0.5 s, count 1 gives 0.475 s, count 2 about 0.451
            // s, and from count 18 on the 0.2 s floor applies.
            this.timesBlinked++;
            //gets more fast over time
            nextBlink =  Time.time + Math.Max(MIN_BLINK_TIME, (float) (blinkTimeInterval * Math.Pow(0.95, timesBlinked))); 
        }

        /// <summary>
        /// worldPosition is not used; the blink always applies to the particle system given to the
        /// constructor.
        /// </summary>
        public void PlayEffect(Vector3 worldPosition) {
            // A new call cancels the pending timer of the last one before starting its own.
            blinkTimerDisposable?.Dispose();
            blinkTimerDisposable = startBlinkingTimer.Subscribe(_ => StartBlinking());
        }

        public void StopEffect() {
            StopBlinking();
        }

        private void OnDisable() {
            StopBlinking();
        }

        public IObservable<bool> FinishedPlaying() {
            // BoolReactiveProperty replays its current value; that replay is skipped, so only a
            // later stop counts as finished.
            return this.isActive.Skip(1).Where(isActive => !isActive);
        }
    }
}
