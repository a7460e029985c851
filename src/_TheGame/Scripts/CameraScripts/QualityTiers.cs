/*
 * Enumerates three quality referrals and fixes the quality tiers as integers: Low 0, Medium 1,
 * High 2.
 */
namespace _TheGame.Scripts.CameraScripts
{
    public enum QualityReferral
    {
        Settings = 0,
        AutoConfigurer = 1,
        HdrDetector = 2,
    }

    public static class QualityTiers
    {
        public const int Low = 0;
        public const int Medium = 1;
        public const int High = 2;
    }
}
