/*
 * Runs a settings panel whose button rotates and toggles a container that slides out and fades its
 * icons in one by one, then fades them out in reverse to hide. Start hides the panel and sets up
 * sound. SetQualityConfigurer, called from outside, hands the configurer to both this widget and
 * the quality control. When the black-screen detector fires, quality is forced to low and saved as
 * forced, and the quality control is hidden. Hide also fires an animator exit and deactivates the
 * widget once the state machine reports it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using _TheGame.Scripts.CameraScripts;
using DG.Tweening;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

namespace _TheGame.Scripts.Settings
{
    public class SettingsWidget : MonoBehaviour
    {
        [SerializeField] private Button settingsButton;
        [SerializeField] private GameObject settingsContainer;
        [SerializeField] private SoundSetting soundSetting;
        [SerializeField] private QualitySetting qualitySetting;
        [SerializeField] private List<ImageFader> settingsSprites;
        [SerializeField] private Animator animator;

        private IEnumerator hideIconsCoroutine;
        private IEnumerator showIconsCoroutine;
        /// <summary>
        /// Slide and rotate time, recomputed in Initialize as one icon step per icon. For example,
        /// 4 icons × 0.08 s = 0.32 s.
        /// </summary>
        private float animationDuration = 0.3f;

        private const float IconAnimationDuration = 0.08f;
        private QualityConfigurer qualityConfigurer;


        private void Start()
        {
            settingsButton.onClick.AddListener(ToggleSettings);
            Initialize();
            CheckHdrSupport();
        }

        private void CheckHdrSupport()
        {
            // Once the low fallback has been forced and saved, later runs skip detection and just
            // hide the quality control.
            if (!DataPersistence.Instance.Settings.NoHdrQualityForced)
            {
                IDisposable qualityHdrSubscription = null;
                // The handler uses qualityConfigurer, so SetQualityConfigurer must have run before
                // the detector emits. On completion the subscription disposes itself.
                qualityHdrSubscription = BlackScreenDetector.ScreenIsBlack().Subscribe(_ =>
                {
                    qualityConfigurer.SetQuality(QualityTiers.Low, QualityReferral.HdrDetector);
                    DataPersistence.Instance.SetGraphicsQuality(QualityTiers.Low);
                    DataPersistence.Instance.ForceNoHdrQuality();
                    qualitySetting.gameObject.SetActive(false);
                }, () => qualityHdrSubscription.Dispose());
            } else
            {
                qualitySetting.gameObject.SetActive(false);
            }
        }

        private void Initialize()
        {
            SetSettingsDisabled();
            settingsSprites.ForEach(setting => setting.BecomeInvisible());
            soundSetting.Initialize();
            animationDuration = IconAnimationDuration * settingsSprites.Count;
        }

        private void ToggleSettings()
        {
            // The container stays active from the start of showing until the last icon has faded
            // out, so its state picks the direction.
            if (settingsContainer.gameObject.activeInHierarchy)
            {
                HideSettings();
            }
            else
            {
                ShowSettings();
            }
        }

        private void HideSettings()
        {
            AnimateHide();
        }

        private void ShowSettings()
        {
            AnimateShow();
        }

        private void AnimateHide()
        {
            settingsButton.transform.DOLocalRotate(new Vector3(0, 0, 180), animationDuration, RotateMode.LocalAxisAdd);
            settingsContainer.transform.DOLocalMoveX(originalPositionX, animationDuration);
            hideIconsCoroutine = HideIconsCoroutine();
            StartCoroutine(hideIconsCoroutine);
        }

        private IEnumerator HideIconsCoroutine()
        {
            // Fades icons last to first, one step apart. The container is deactivated only after
            // the final fade, so the icons stay visible while they fade.
            for (var i = settingsSprites.Count - 1; i >= 0; i--)
            {
                var settingSprite = settingsSprites[i];
                settingSprite.FadeOut(IconAnimationDuration);
                yield return new WaitForSeconds(IconAnimationDuration);
            }
            SetSettingsDisabled();
        }

        private IEnumerator ShowIconsCoroutine()
        {
            // Activates the container before the first fade, since icons under an inactive
            // container would not be seen fading in.
            SetSettingsEnabled();
            foreach (var settingSprite in settingsSprites)
            {
                settingSprite.FadeIn(IconAnimationDuration);
                yield return new WaitForSeconds(IconAnimationDuration);
            }
        }

        /// <summary>
        /// Container x when hidden. The shown position adds animationDistanceX, so the container
        /// slides between 100 and 120.
        /// </summary>
        private const float originalPositionX = 100f;
        private const float animationDistanceX = 20f;

        private void AnimateShow()
        {
            settingsButton.transform.DORotate(new Vector3(0, 0, -180), animationDuration, RotateMode.LocalAxisAdd);
            settingsContainer.transform.DOLocalMoveX(originalPositionX + animationDistanceX, animationDuration);
            showIconsCoroutine = ShowIconsCoroutine();
            StartCoroutine(showIconsCoroutine);
        }

        private void SetSettingsEnabled()
        {
            settingsContainer.gameObject.SetActive(true);
        }

        private void SetSettingsDisabled()
        {
            settingsContainer.gameObject.SetActive(false);
        }

        public void SetQualityConfigurer(QualityConfigurer theQualityConfigurer)
        {
            qualityConfigurer = theQualityConfigurer;
            qualitySetting.Initialize(theQualityConfigurer);
        }

        /// <summary>
        /// The returned observable does its work only once subscribed. It waits for the first
        /// state-machine exit from the animator's ObservableStateMachineTrigger, deactivates this
        /// object, and emits one Unit.
        /// </summary>
        public IObservable<Unit> Hide()
        {
            AnimateHide();
            animator.SetTrigger("exit");

            return animator.GetBehaviour<ObservableStateMachineTrigger>()
                .OnStateMachineExitAsObservable()
                .First()
                .Do(_ => gameObject.SetActive(false))
                .AsUnitObservable();
        }
    }
}
