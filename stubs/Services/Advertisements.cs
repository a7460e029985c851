// Stand-in for the ads SDK (UnityEngine.Advertisements): no network; prints what the device would show.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        // Test hooks: whether the platform has ads, and the result the next shown ads report.
        public static bool isSupported { get; set; } = true;
        public static ShowResult NextResult = ShowResult.Finished;

        public static bool isInitialized { get; private set; }

        // Test hook: back to a supported, uninitialized SDK answering Finished.
        public static void Reset()
        {
            isSupported = true;
            NextResult = ShowResult.Finished;
            isInitialized = false;
        }

        public static void Initialize(string gameId, bool testMode)
        {
            isInitialized = true;
            EngineHost.Output("[Ads] initialized " + gameId + (testMode ? " (test mode)" : ""));
        }

        // Every placement is ready once initialized.
        public static bool IsReady(string placementId) => isInitialized;

        public static void Show(string placementId, ShowOptions options)
        {
            EngineHost.Output("[Ads] showing ad " + placementId + ": " + NextResult);
            options?.resultCallback?.Invoke(NextResult);
        }

        public static class Banner
        {
            public static void Show(string placementId) => EngineHost.Output("[Ads] banner shown: " + placementId);
            public static void Hide() => EngineHost.Output("[Ads] banner hidden");
        }
    }
}
