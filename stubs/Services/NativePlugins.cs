// Stand-in for the VoxelBusters native plugins (rate-my-app, game services, sharing, native UI): prints what the device would show.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VoxelBusters.NativePlugins.GameServices;

namespace VoxelBusters.NativePlugins
{
    public static class NPBinding
    {
        public static UtilityBinding Utility { get; } = new UtilityBinding();
        public static GameServicesBinding GameServices { get; } = new GameServicesBinding();
        public static SharingBinding Sharing { get; } = new SharingBinding();
        public static UIBinding UI { get; } = new UIBinding();
    }

    public static class NPSettings
    {
        public static UtilitySettings Utility { get; } = new UtilitySettings();
    }

    public class UtilitySettings
    {
        public RateMyAppSettings RateMyApp { get; } = new RateMyAppSettings();
    }

    public class RateMyAppSettings
    {
        public string Title, Message, RateItButtonText, RemindMeLaterButtonText, DontAskButtonText;
    }

    public interface IRateMyAppDelegate
    {
        bool CanShowRateMyAppDialog();
        void OnBeforeShowingRateMyAppDialog();
    }

    public class UtilityBinding
    {
        public RateMyApp RateMyApp { get; } = new RateMyApp();
    }

    public class RateMyApp
    {
        public IRateMyAppDelegate Delegate { get; set; }

        // Shows the dialog when the delegate (if any) allows it.
        public void AskForReview()
        {
            if (Delegate == null || Delegate.CanShowRateMyAppDialog()) AskForReviewNow();
        }

        public void AskForReviewNow()
        {
            Delegate?.OnBeforeShowingRateMyAppDialog();
            var s = NPSettings.Utility.RateMyApp;
            EngineHost.Output("[RateMyApp] " + s.Title + " | " + s.Message + " | [" + s.RateItButtonText + "] ["
                + s.RemindMeLaterButtonText + "] [" + s.DontAskButtonText + "]");
        }
    }

    public enum eShareResult { COMPLETED }

    public class ShareSheet
    {
        public string Text;
        public string URL;
    }

    public class SharingBinding
    {
        public void ShowView(ShareSheet sheet, Action<eShareResult> onCompletion)
        {
            EngineHost.Output("[Share] " + sheet.Text + " " + sheet.URL);
            // This stub reports COMPLETED at once and for every sheet, while on a device the
            // result arrives only once the user closes the share view.
            onCompletion?.Invoke(eShareResult.COMPLETED);
        }
    }

    public class UIBinding
    {
        // Popover anchoring only matters on tablets' native share sheet.
        public void SetPopoverPointAtLastTouchPosition()
        {
        }
    }
}

namespace VoxelBusters.NativePlugins.GameServices
{
    public enum eLeaderboardTimeScope { ALL_TIME }

    public class GameServicesBinding
    {
        // Test hook: whether the device has game services.
        public bool Available { get; set; } = true;
        public LocalUser.LocalPlayer LocalUser { get; } = new LocalUser.LocalPlayer();

        // Reported scores: leaderboard id -> values, in report order.
        public Dictionary<string, List<Score.ScoreEntry>> Scores { get; } = new Dictionary<string, List<Score.ScoreEntry>>();

        public bool IsAvailable() => Available;

        public void ReportScoreWithGlobalID(string leaderboardId, long value, Action<bool, string> onCompletion)
        {
            if (!Scores.TryGetValue(leaderboardId, out var list)) Scores[leaderboardId] = list = new List<Score.ScoreEntry>();
            list.Add(new Score.ScoreEntry(LocalUser.UserName, value));
            // Here the report always succeeds at once with no error, whatever the sign-in state;
            // on a device the callback waits for the service's answer and can report failure.
            onCompletion?.Invoke(true, null);
        }

        // Prints the leaderboard (best first), then reports the view closed.
        public void ShowLeaderboardUIWithGlobalID(string leaderboardId, eLeaderboardTimeScope timeScope, Action<string> onCompletion)
        {
            Scores.TryGetValue(leaderboardId, out var list);
            var rows = (list ?? new List<Score.ScoreEntry>()).OrderByDescending(s => s.Value).Select((s, i) => (i + 1) + ". " + s);
            EngineHost.Output("[Leaderboard " + leaderboardId + " " + timeScope + "] " + string.Join("  ", rows));
            onCompletion?.Invoke(null);
        }
    }
}

namespace VoxelBusters.NativePlugins.LocalUser
{
    public class LocalPlayer
    {
        public string UserName = "Player";
        public bool IsAuthenticated { get; private set; }

        // Sign-in always succeeds.
        public void Authenticate(Action<bool, string> onCompletion)
        {
            IsAuthenticated = true;
            onCompletion?.Invoke(true, null);
        }

        public override string ToString() => "[LocalUser " + UserName + ", authenticated: " + IsAuthenticated + "]";
    }
}

namespace VoxelBusters.NativePlugins.Score
{
    public class ScoreEntry
    {
        public string User { get; }
        public long Value { get; }
        public ScoreEntry(string user, long value) { User = user; Value = value; }
        public override string ToString() => User + " " + Value;
    }
}

namespace VoxelBusters.Utility
{
    public static class StringExtensions
    {
        // Null shows as "null".
        public static string GetPrintableString(this string value) => value ?? "null";
    }
}
