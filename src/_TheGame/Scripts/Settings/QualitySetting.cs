/*
 * Cycles graphics quality through low, medium and high from one button, saves the chosen index,
 * and shows a matching sprite. Start only hooks up the button. Initialize must run first with the
 * configurer, because it builds the list of setters that SetQuality and IncreaseQuality look up by
 * the saved index. Each setter both swaps the sprite and passes its tier to the configurer.
 */
using System;
using System.Collections.Generic;
using _TheGame.Scripts.CameraScripts;
using UnityEngine;
using UnityEngine.UI;

namespace _TheGame.Scripts.Settings
{
    public class QualitySetting : MonoBehaviour
    {
        [SerializeField] private Image qualityImage;
        /// <summary>
        /// Positions 0, 1 and 2 are low, medium and high. The setters read these exact positions,
        /// so the list needs at least three entries.
        /// </summary>
        [SerializeField] private List<Sprite> orderedSprites;
        [SerializeField] private Button button;

        private List<Action> settingsConfigurers;
        private QualityConfigurer qualityConfigurer;

        private const int NumberOfQualitySettings = 3;
        /// <summary>
        /// Saved value meaning no choice has been stored yet.
        /// </summary>
        private const int NotConfigured = -1;

        
        private void Start()
        {
            button.onClick.AddListener(IncreaseQuality);
        }

        public void Initialize(QualityConfigurer aQualityConfigurer)
        {
            qualityConfigurer = aQualityConfigurer;
            
            settingsConfigurers = new List<Action>()
            {
                SetLowQuality,
                SetMediumQuality,
                SetHighQuality,
            };
            
            // An unsaved choice applies medium without saving it, so the stored value stays -1
            // until the button is first pressed.
            if (DataPersistence.Instance.Settings.GraphicsQuality == NotConfigured) {
                SetMediumQuality();
            } else {
                SetQuality(DataPersistence.Instance.Settings.GraphicsQuality);
            }
        }

        private void SetQuality(int graphicsQuality)
        {
            // Caps the index at the last setter. A saved 5 becomes 2 (high) and is saved back as
            // 2.
            graphicsQuality = Mathf.Min(graphicsQuality, settingsConfigurers.Count - 1);
            DataPersistence.Instance.SetGraphicsQuality(graphicsQuality);
            settingsConfigurers[graphicsQuality].Invoke();
        }

        private void SetLowQuality()
        {
            qualityImage.sprite = orderedSprites[0];
            qualityConfigurer.SetQuality(QualityTiers.Low, QualityReferral.Settings);
        }

        private void SetMediumQuality()
        {
            qualityImage.sprite = orderedSprites[1];
            qualityConfigurer.SetQuality(QualityTiers.Medium, QualityReferral.Settings);
        }

        private void SetHighQuality()
        {
            qualityImage.sprite = orderedSprites[2];
            qualityConfigurer.SetQuality(QualityTiers.High, QualityReferral.Settings);
        }

        private void IncreaseQuality()
        {
            // Wraps around: high (2) gives (2 + 1) % 3 = 0, low. An unsaved -1 shows medium, so it
            // steps to high.
            var graphicsQuality = DataPersistence.Instance.Settings.GraphicsQuality;
            var newGraphicsQuality =
                ((graphicsQuality == NotConfigured ? QualityTiers.Medium : graphicsQuality) + 1) % NumberOfQualitySettings;
            SetQuality(newGraphicsQuality);
        }
    }
}
