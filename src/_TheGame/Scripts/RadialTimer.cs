/*
 * Radial countdown drawn by two UI images whose fill drains from 1 to 0. StartCounting resets the
 * count, fills and shows both bars, and arms the callback. Update advances in unscaled time, so
 * the countdown keeps running when Time.timeScale is 0, and calls the callback once time is up
 * before hiding the bars. Hide stops the countdown without calling the callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace _TheGame.Scripts
{
    public class RadialTimer : MonoBehaviour
    {
        [SerializeField] private Image loadingBar;
        [SerializeField] private Image loadingBarBackground;
        private float currentSeconds;

        private float numberOfSecondsUntilTheEnd;
        private Action onTimeUp;
        /// <summary>
        /// Holds 1 / seconds, cached so each frame multiplies instead of dividing.
        /// </summary>
        private float remainingTimeCoefficient;
        private bool started;

        private void OnEnable()
        {
            // Re-enabling leaves the timer idle until StartCounting is called again.
            started = false;
        }

        private void Update()
        {
            if (!started) return;

            if (currentSeconds < numberOfSecondsUntilTheEnd)
            {
                currentSeconds += Time.unscaledDeltaTime;
                SetBarFillAmount(loadingBar);
                SetBarFillAmount(loadingBarBackground);
            }
            else
            {
                onTimeUp();
                StopTimer();
            }
        }

        private float GetRemainingTimePercentage()
        {
            // With 5 seconds the coefficient is 0.2; after 2 seconds the fill is 3 * 0.2 = 0.6.
            return (numberOfSecondsUntilTheEnd - currentSeconds) * remainingTimeCoefficient;
        }

        public void StartCounting(float seconds, Action onTimeUpCallback)
        {
            currentSeconds = 0;
            numberOfSecondsUntilTheEnd = seconds;
            // With 0 seconds this is infinity, but the bars are never filled from it: 0 < 0 is
            // false, so the callback fires on the first frame.
            remainingTimeCoefficient = 1 / numberOfSecondsUntilTheEnd;

            SetBarFull(loadingBar);
            SetBarFull(loadingBarBackground);

            started = true;
            onTimeUp = onTimeUpCallback;
        }

        public void Hide()
        {
            StopTimer();
            gameObject.SetActive(false);
        }

        private void StopTimer()
        {
            started = false;
            SetBarInactive(loadingBar);
            SetBarInactive(loadingBarBackground);
        }

        private void SetBarFull(Image circularCrown)
        {
            circularCrown.fillAmount = 1;
            circularCrown.gameObject.SetActive(true);
        }

        private void SetBarInactive(Image circularCrown)
        {
            circularCrown.gameObject.SetActive(false);
        }

        private void SetBarFillAmount(Image circularCrown)
        {
            circularCrown.fillAmount = GetRemainingTimePercentage();
        }
    }
}
