/*
 * Builds a store review URL for the current platform at construction and opens it on Rate. iOS
 * gets the App Store write-review link, and every other platform gets the Google Play details
 * link.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using _TheGame.Scripts.Utils;

namespace _TheGame.Scripts.AppRating
{
    public class AppRating
    {
        private string url;
        /// <summary>
        /// The {0} slot is filled with Replace rather than string.Format; for example, id "abc"
        /// gives itms-apps:itunes.apple.com/app/abc?action=write-review.
        /// </summary>
        const string IosRatingUri = "itms-apps:itunes.apple.com/app/{0}?action=write-review";
        const string AndroidRatingUri = "http://play.google.com/store/apps/details?id={0}";

        const string IosAppId = "YOUR_IOS_APP_ID";
        const string AndroidAppId = "YOUR_ANDROID_APP_ID";

        public AppRating()
        {
            // Any platform for which IsIos is false takes the Android branch.
            if (ApplicationEnvironment.IsIos())
            {
                SetIosRateUrl();
            }
            else
            {
                SetAndroidRateUrl();
            }
        }

        void SetIosRateUrl()
        {
            if (!string.IsNullOrEmpty(IosAppId))
            {
                url = IosRatingUri.Replace("{0}", IosAppId);
            }
            else
            {
                // Construction fails outright instead of leaving url empty.
                throw new MissingFieldException("AppRating - Missing iOS App ID");
            }
        }

        void SetAndroidRateUrl()
        {
            if (!string.IsNullOrEmpty(IosAppId))
            {
                url = AndroidRatingUri.Replace("{0}", AndroidAppId);
            }
            else
            {
                throw new MissingFieldException("AppRating - Missing Android App ID");
            }
        }

        public void Rate()
        {
            // Hands the link to Application.OpenURL, so the OS opens it with whatever handles its
            // scheme.
            if (!string.IsNullOrEmpty(url))
            {
                Application.OpenURL(url);
            }
            else
            {
                Debug.LogWarning("Unable to open URL, invalid OS");
            }
        }

    }
}
