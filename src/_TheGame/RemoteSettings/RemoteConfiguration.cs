/*
 * Holds interstitial ad settings read from Unity Remote Settings. Initialize subscribes to the
 * Updated event and also reads once right away, so the values are set before any fetch arrives and
 * are refreshed on every later update.
 */
using UnityEngine;

namespace _TheGame.RemoteSettings
{
    public static class RemoteConfiguration
    {
        private const bool DefaultShowInterstitialsValue = true;
        private const int DefaultGamesBetweenInterstitialsValue = 3;
        public static bool ShowInterstitials { get; private set; }
        public static int GamesBetweenInterstitials { get; private set; }

        public static void Initialize()
        {
            ShowInterstitials = DefaultShowInterstitialsValue;

            UnityEngine.RemoteSettings.Updated += HandleRemoteUpdate;
            HandleRemoteUpdate();
        }

        /// <summary>
        /// Keys that are missing fall back to the defaults: interstitials shown, with 3 games
        /// between them.
        /// </summary>
        private static void HandleRemoteUpdate()
        {
            Debug.Log("Remote Settings Update");
            ShowInterstitials = UnityEngine.RemoteSettings.GetBool(RemoteSettingsKeys.ShowInterstitials, DefaultShowInterstitialsValue);
            GamesBetweenInterstitials = UnityEngine.RemoteSettings.GetInt(RemoteSettingsKeys.GamesBetweenInterstitials, DefaultGamesBetweenInterstitialsValue);
        }
    }
}
