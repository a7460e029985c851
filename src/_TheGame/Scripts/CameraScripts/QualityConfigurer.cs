/*
 * Configures the main camera. Initialize stores it, finds its two bloom components and sets the
 * orthographic size from the screen aspect. SetQuality then records the tier with Metrics and sets
 * bloom and HDR for it. Initialize must run before SetQuality, which uses the stored camera and
 * blooms.
 */
using System;
using Collections.Map;
using UnityEngine;

namespace _TheGame.Scripts.CameraScripts
{
    public class QualityConfigurer : MonoBehaviour
    {
        Camera mainCamera;
        Kino.Bloom highQualityBloom;
        [SerializeField] private Material[] glowMaterials;
        MonoBehaviour lowQualityBloom;

        Map<Material, float> glowEmissionIntensity = new DictionaryMap<Material, float>();

        public void Initialize(Camera mainCamera)
        {
            this.mainCamera = mainCamera;
            highQualityBloom = mainCamera.gameObject.GetComponent<Kino.Bloom>();
            lowQualityBloom = mainCamera.gameObject.GetComponent<FastMobileBloom>();
            
            AdjustOrtographicSizeByScreenAspect(mainCamera);
        }

        void AdjustOrtographicSizeByScreenAspect(Camera mainCamera)
        {
            Vector2 initialKnownPoint1 = new Vector2(0.56f,10f); //table
            Vector2 initialKnownPoint2 = new Vector2(0.46f, 10.8f); //phone

            // The aspect is capped at 0.56, so all wider screens get size 10, while narrower ones
            // are extrapolated. For example, 1080×2340 gives 0.4615 and a size of about 10.79, and
            // 0.40 gives 11.28.
            float currentRelation = Mathf.Min((float)Screen.width / (float) Screen.height, initialKnownPoint1.x);
            
            Func<float, float> lineFunction = LineFromPoints(initialKnownPoint1, initialKnownPoint2);
            var newOrtographicSize = lineFunction(currentRelation);
            Debug.Log($"Relation: {currentRelation}\t size:{newOrtographicSize}\t width:{Screen.width}\theight:{Screen.height}");

            mainCamera.orthographicSize = newOrtographicSize;
        }

        /// <summary>
        /// Returns the line through both points; their x values must differ, or slopeX is zero.
        /// With the points above, ctA = 0.8×0.56 + 0.1×10 = 1.448, and x = 0.46 gives (1.448 −
        /// 0.368) / 0.1 = 10.8.
        /// </summary>
        Func<float, float> LineFromPoints(Vector2 pointA, Vector2 pointB)
        {
            float slopeY = pointB.y - pointA.y; // Y1-Y0
            float slopeX = pointA.x - pointB.x; // X0-X1
            float ctA = slopeY * pointA.x + slopeX * pointA.y; // Cross Multiplication
            return x => (ctA - slopeY * x) / slopeX;
        }

        void SetLowQuality()
        {
            highQualityBloom.enabled = false;
            lowQualityBloom.enabled = false;

            mainCamera.allowHDR = false;
        }

        void SetMediumQuality()
        {
            highQualityBloom.enabled = false;
            lowQualityBloom.enabled = true;

            mainCamera.allowHDR = true;
        }

        void SetHighQuality()
        {
            highQualityBloom.enabled = true;
            lowQualityBloom.enabled = false;

            mainCamera.allowHDR = true;
        }

        public void SetQuality(int qualityTier, QualityReferral referral)
        {
            Metrics.SetQuality(qualityTier, referral);
            switch (qualityTier)
            {
                case QualityTiers.Low:
                    SetLowQuality();
                    break;
                case QualityTiers.Medium:
                    SetMediumQuality();
                    break;
                // Any tier other than Low or Medium, including out-of-range values, gets high
                // quality.
                default:
                    SetHighQuality();
                    break;
            }
        }
    }
}
