/*
 * Wraps Unity Ads for the game: the first instance becomes Instance, Start initializes the SDK (in
 * test mode for development builds), and placement enums map to placement id strings. Banners and
 * readiness callbacks wait for an ad by polling every half second. Interstitial and rewarded
 * videos mute the AudioListener and store the caller's callbacks in single fields; the result
 * handler calls back and restores the volume. A second show started before the first result
 * arrives replaces those callbacks and the saved volume.
 */
using System;
using _TheGame.Scripts.Pools;
using _TheGame.Scripts.Utils;
using Collections.Map;
using UniRx;
using UnityEngine;
using UnityEngine.Advertisements;

namespace _TheGame.Scripts
{
    public class AdsManager : MonoBehaviour
    {
        public static AdsManager Instance;
        private float audioListenerVolume;

        private const string GameId = "YOUR_UNITY_ADS_GAME_ID";
        private static bool TestingMode { get; set; }
        System.Action onFinishViewingVideo = () => { };
        System.Action onCancelledVideo = () => { };
        System.Action onClosedInterstitial = () => { };

        void Awake()
        {
            // The first instance claims the static slot; any later one destroys its whole
            // GameObject.
            if (Instance == null)
            {
                Instance = this;
            }
            else
            {
                Destroy(gameObject);
            }
        }

        private void Start()
        {
            // TestingMode is set before Initialize so that development builds request test ads; on
            // unsupported platforms Initialize is skipped.
            TestingMode = ApplicationEnvironment.IsDevelopment();
            if (Advertisement.isSupported)
            {
                Advertisement.Initialize(GameId, TestingMode);
            }
        }

        public void ShowBannerWhenAvailable(BannerPlacement placement)
        {
            string placementId = GetPlacementId(placement);
            // The banner is shown only once polling sees the placement ready.
            DoWhenAdReady(placementId, () => ShowBanner(placementId));
        }

        private static void ShowBanner(string placementId)
        {
            Advertisement.Banner.Show(placementId);                
        }

        public void DoWhenRewardedVideoIsReady(RewardedVideoPlacement placement, Action onReady)
        {
            string placementId = GetPlacementId(placement);
            DoWhenAdReady(placementId, onReady);
        }

        private void DoWhenAdReady(string placementId, Action onReady)
        {
            // Declared first so that the completion lambda can dispose its own subscription.
            IDisposable disposable = null;
            // Interval first fires after 0.5 s, so even an already-loaded ad triggers onReady
            // about half a second later. Completion runs when TakeWhile sees the placement ready;
            // an ad that never loads keeps the polling alive.
            disposable = Observable.Interval(TimeSpan.FromSeconds(0.5f))
                .TakeWhile(_ => AdNotLoaded(placementId))
                .Subscribe(_ => { }, () =>
                {
                    onReady();
                    disposable.Dispose();
                });
            // A second request for the same placement replaces the stored subscription; each one
            // keeps polling and disposes only itself.
            adLoadDisposables[placementId] = disposable;
        }

        private readonly Map<string, IDisposable> adLoadDisposables = Map.Empty<string, IDisposable>();

        private static bool AdNotLoaded(string placementId)
        {
            return !Advertisement.IsReady(placementId);
        }

        public void HideBanner()
        {
            Advertisement.Banner.Hide();
        }

        static bool InternetNotReachable()
        {
            return Application.internetReachability == NetworkReachability.NotReachable;
        }

        /// <summary>
        /// Checks only the fixed interstitial placement, not any enum-based one.
        /// </summary>
        static bool VideoDidNotLoad()
        {
            return !Advertisement.IsReady("interstitialGameOver");
        }

        /// <summary>
        /// Lets callers check a rewarded placement at once, without polling.
        /// </summary>
        public static bool RewardedVideoDidLoad(RewardedVideoPlacement placement)
        {
            return Advertisement.IsReady(GetPlacementId(placement));
        }

        public void ShowVideo(Action onClosed)
        {
            // With no ready interstitial or no network, onClosed runs immediately, so the caller's
            // flow continues as if the ad had closed.
            if (VideoDidNotLoad() || InternetNotReachable())
            {
                onClosed();
                return;
            }

            // Must come before Show so that the result handler can restore the pre-ad volume.
            SaveAudioVolumeForWhenAdIsFinished();

            onClosedInterstitial = onClosed;
            ShowOptions options = new ShowOptions
            {
                resultCallback = HandleVideoCallback
            };

            Advertisement.Show("interstitialGameOver", options);
        }

        public void ShowRewardedVideo(Action onFinished, Action onError, RewardedVideoPlacement placement)
        {
            // Only connectivity is checked here; readiness can be checked beforehand with
            // DoWhenRewardedVideoIsReady or RewardedVideoDidLoad.
            if (InternetNotReachable())
            {
                onError();
                return;
            }

            SaveAudioVolumeForWhenAdIsFinished();

            onFinishViewingVideo = onFinished;
            onCancelledVideo = onError;

            var options = new ShowOptions
            {
                resultCallback = HandleRewardedVideoCallback
            };

            Advertisement.Show(GetPlacementId(placement), options);
        }

        static string GetPlacementId(RewardedVideoPlacement placement)
        {
            switch (placement)
            {
                case RewardedVideoPlacement.SecondChance:
                    return "rewardedVideoSecondChance";
                case RewardedVideoPlacement.DoubleScore:
                    return "rewardedVideoDoubleScore";
                default:
                    return "rewardedVideo";
            }
        }

        /// <summary>
        /// Unlisted values fall back to the main-menu banner, the same as MainMenu.
        /// </summary>
        static string GetPlacementId(BannerPlacement placement)
        {
            switch (placement)
            {
                case BannerPlacement.MainMenu:
                    return "bannerMainMenu";
                case BannerPlacement.GameOver:
                    return "bannerGameOver";
                default:
                    return "bannerMainMenu";
            }
        }

        /// <summary>
        /// Runs for every result, whether finished, skipped or failed, so the interstitial caller
        /// always gets its close callback.
        /// </summary>
        private void HandleVideoCallback(ShowResult result)
        {
            onClosedInterstitial();

            AudioListener.volume = audioListenerVolume;
        }

        void HandleRewardedVideoCallback(ShowResult result)
        {
            // Only Finished calls the reward callback; Skipped and Failed both call the cancel
            // callback.
            switch (result)
            {
                case ShowResult.Finished:
                    onFinishViewingVideo();
                    break;
                case ShowResult.Skipped:
                    onCancelledVideo();
                    break;
                case ShowResult.Failed:
                    onCancelledVideo();
                    break;
            }

            // The volume is restored after the callback, whatever the result.
            AudioListener.volume = audioListenerVolume;
        }

        /// <summary>
        /// For example, a volume of 0.8 is saved, the listener is muted to 0 during the ad, and the
        /// handler sets it back to 0.8.
        /// </summary>
        void SaveAudioVolumeForWhenAdIsFinished()
        {
            audioListenerVolume = AudioListener.volume;
            AudioListener.volume = 0f;
        }
    }
}
