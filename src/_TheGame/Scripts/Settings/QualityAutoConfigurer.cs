/*
 * Picks a graphics quality tier from the measured frame rate, then stores it and destroys itself.
 * StartConfiguring sets Medium and arms Update. After a 5 s warm-up, every 0.45 s (1.5 times the
 * FpsCounter rate) it scores the current FPS and decides. Ten low points drop to Low, or back to
 * Medium if High was tried; ten high readings try High once; two high readings after that keep it.
 * Everything stops after 25 seconds regardless.
 */
using _TheGame.Scripts.CameraScripts;
using _TheGame.Scripts.Utils;
using UnityEngine;

namespace _TheGame.Scripts.Settings
{
    public class QualityAutoConfigurer : MonoBehaviour
    {
        private const float TimeBetweenChecks = FpsCounter.UpdateRate * 1.5f;
        private const float DelayBeforeStartMeasuring = 5f;
        private const int SecondsUntilDestroy = 25;

        /// <summary>
        /// A reading below 28 counts 5 low points, 28 to 44 counts 1, and above 58 counts 1 high;
        /// 45 to 58 counts nothing.
        /// </summary>
        private const int SuperLowFpsThreshold = 28;
        private const int LowFpsThreshold = 45;
        private const int HighFpsThreshold = 58;

        [SerializeField] private FpsCounter fpsCounter;


        private QualityConfigurer qualityConfigurer;
        private float deltaTime;

        private float timeSinceStarted;

        private int lowFramerateCount;
        private int highFramerateCount;

        private bool triedHighestQuality;

        private bool isInitialized;

        private int detectedQualitySetting;

        public void StartConfiguring(QualityConfigurer configurer)
        {
            Debug.Log("Quality Auto Configurer Started...");

            qualityConfigurer = configurer;

            SetMediumQuality();

            isInitialized = true;
        }

        private void Update()
        {
            if (!isInitialized) return;

            // This is checked before time is added, so the run ends on the first frame after 25
            // seconds with the current tier saved.
            if (timeSinceStarted > SecondsUntilDestroy)
            {
                Destroy();
                return;
            }

            deltaTime += Time.deltaTime;
            timeSinceStarted += Time.deltaTime;

            if (timeSinceStarted < DelayBeforeStartMeasuring) return;
            // deltaTime keeps accumulating during the warm-up, so the first check runs right after
            // 5 seconds.
            if (deltaTime < TimeBetweenChecks) return;

            MeasureFps();

            ConfigureQuality();

            deltaTime = 0;
        }

        private void ConfigureQuality()
        {
            // For example, two readings below 28 give 5 + 5 = 10 and end the run at Low.
            if (lowFramerateCount >= 10)
            {
                if (triedHighestQuality)
                {
                    SetMediumQuality();
                }
                else
                {
                    SetLowQuality();
                }

                Destroy();
                return;
            }

            // Once High has been tried, two fast readings end the run with the tier currently in
            // effect.
            if (highFramerateCount >= 2 && triedHighestQuality)
            {
                Destroy();
                return;
            }

            if (highFramerateCount >= 10 && !triedHighestQuality)
            {
                SetHighQuality();
                // The confirmation counts only readings taken at the new setting.
                highFramerateCount = 0;
                lowFramerateCount = 0;
            }
        }

        /// <summary>
        /// Destroy(gameObject) resolves to UnityEngine.Object.Destroy because it takes an argument;
        /// this method saves detectedQualitySetting first.
        /// </summary>
        private void Destroy()
        {
            DataPersistence.Instance.SetGraphicsQuality(detectedQualitySetting);

            Destroy(gameObject);

            Debug.Log("Quality Auto Configurer finished configuring.");
        }

        private void MeasureFps()
        {
            var currentFramesPerSecond = fpsCounter.FramesPerSecond;

            if (currentFramesPerSecond < SuperLowFpsThreshold)
            {
                lowFramerateCount += 5;

                Debug.Log("Quality auto configurer detected Low framerate " + lowFramerateCount + " times.");
            }
            else if (currentFramesPerSecond < LowFpsThreshold)
            {
                lowFramerateCount++;

                Debug.Log("Quality auto configurer detected Low framerate " + lowFramerateCount + " times.");
            }
            else if (currentFramesPerSecond > HighFpsThreshold)
            {
                highFramerateCount++;
                Debug.Log("Quality auto configurer detected High framerate " + highFramerateCount + " times.");
            }
        }

        private void SetLowQuality()
        {
            detectedQualitySetting = QualityTiers.Low;

            Debug.Log("Quality configured to Low.");
            qualityConfigurer.SetQuality(QualityTiers.Low, QualityReferral.AutoConfigurer);
        }

        private void SetMediumQuality()
        {
            detectedQualitySetting = QualityTiers.Medium;

            Debug.Log("Quality configured to Medium.");
            qualityConfigurer.SetQuality(QualityTiers.Medium, QualityReferral.AutoConfigurer);
        }

        private void SetHighQuality()
        {
            triedHighestQuality = true;

            // On Android, High is only marked as tried; the tier and the detected setting stay
            // Medium.
            if (ApplicationEnvironment.IsAndroid()) return;
            detectedQualitySetting = QualityTiers.High;

            Debug.Log("Quality configured to High.");

            qualityConfigurer.SetQuality(QualityTiers.High, QualityReferral.AutoConfigurer);
        }
    }
}
