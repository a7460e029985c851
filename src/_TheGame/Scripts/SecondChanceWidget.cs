/*
 * Second-chance prompt. Show stores the accept and skip callbacks and activates the widget; Start
 * then starts the countdown and hooks up the buttons. Accepting hides the timer and requests a
 * rewarded video, whose completion calls onAccept and deactivates the widget; onSkip is also
 * handed to that ad call. Skipping or timing out calls onSkip. Hide plays the exit animation and
 * deactivates the widget once the animation ends.
 */
using System;
using _TheGame.Scripts.Sound;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

namespace _TheGame.Scripts
{
    public class SecondChanceWidget : MonoBehaviour
    {
        [SerializeField] private Button secondChanceButton;
        [SerializeField] private Button skipButton;
        [SerializeField] private AudioClip buttonSound;
        [SerializeField] private RadialTimer timer;
        [SerializeField] private Animator animator;
        private Action onAccept;

        private Action onSkip;

        [SerializeField] private float waitTime = 5;

        private void Start()
        {
            // Start runs only on the first activation, so Show must set the callbacks before this
            // point.
            timer.StartCounting(waitTime, TimeUp);
            skipButton.onClick.AddListener(RejectSecondChance);
            secondChanceButton.onClick.AddListener(UseSecondChance);
        }

        private void UseSecondChance()
        {
            timer.Hide();
            AdsManager.Instance.ShowRewardedVideo(StartGameSecondChance, onSkip, RewardedVideoPlacement.SecondChance);
            Metrics.UseSecondChance();
        }

        private void StartGameSecondChance()
        {
            onAccept();
            gameObject.SetActive(false);
            Metrics.ShowedAdForSecondChance();
        }

        private void TimeUp()
        {
            onSkip();
            Metrics.SecondChanceTimeUp();
        }

        private void RejectSecondChance()
        {
            timer.Hide();
            Metrics.SecondChanceRejected();
            onSkip();
            SoundManager.Instance.PlayEffect(buttonSound);
        }

        public IObservable<Unit> Hide()
        {
            var animationBehaviour = animator.GetBehaviour<ObservableStateMachineTrigger>();
            // If the animator has no ObservableStateMachineTrigger, this completes at once and
            // leaves the widget active.
            if (animationBehaviour == null) return Observable.ReturnUnit();

            animator.SetTrigger("exit");
            // First takes only the next state machine exit; the widget then deactivates.
            return animationBehaviour.OnStateMachineExitAsObservable().First()
                .Do(_ => { gameObject.SetActive(false); }).AsUnitObservable();
        }

        public void Show(Action onAcceptAction, Action onSkipAction)
        {
            onSkip = onSkipAction;
            onAccept = onAcceptAction;
            gameObject.SetActive(true);
        }
    }
}
