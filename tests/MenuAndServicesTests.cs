/*
 * Covers the menu side of the game and its platform services: upgrade purchases and their cost
 * formula, sound and quality settings, the black-screen fallback, premium, leaderboard, sharing,
 * rating, the frame-rate-driven quality setup, the debug menu, ads that fail or are skipped,
 * rewarded-video readiness and music. Tests that need a given save write playerData.dat or
 * playerSettings.dat into the persistent path before booting, so the boot loads them. A second
 * Boot inside a test checks what was saved. Tests that must change engine or service state before
 * the first second calls SceneBuilder.Boot, sets the change, then runs the engine.
 */
using System.Linq;
using Example;
using TMPro;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;
using Xunit;
using _TheGame.Scripts;
using _TheGame.Scripts.Settings;
using _TheGame.Scripts.StateMachine;
using _TheGame.Scripts.StateMachine.States;

namespace Game.Tests
{
    public class MenuAndServicesTests : SceneTest
    {
        // play.txt's run: scores a few points, then crashes into a strong cube.
        internal static readonly string[] ScoringRun =
        {
            "touch 540 1300", "drag 472 1300", "wait 4.6", "drag 592 1300", "wait 2.2",
            "drag 472 1300", "wait 2.3", "drag 352 1300", "wait 3", "release",
        };

        internal static PlayerData Data => DataPersistence.Instance.Data;
        internal static PlayerSettings Settings => DataPersistence.Instance.Settings;
        internal static string Text(string name) => Named(name).GetComponent<TMP_Text>().text;

        /// <summary>
        /// Must run before Boot; the game reads this file when it starts.
        /// </summary>
        internal static void Save(PlayerData data) =>
            new FileLoader<PlayerData>(EngineHost.PersistentDataPath + "/playerData.dat").SaveFile(data);

        [Fact]
        public void UpgradesSpendPointsRaiseLevelsApplyMultipliersAndPersist()
        {
            // 120 points allow two first-level purchases; the deaths count is set to show that a
            // purchase sets it back to 0.
            Save(new PlayerData { AccumulatedScore = 120, DeathsSinceLastUpgrade = 4 });
            Boot();

            Play("click UpgradesButton", "click ShotPowerButton", "click ShotSpeedButton", "wait 1");

            // Level 0 costs 50 + 50 × 0 = 50 each, so 120 - 50 - 50 = 20 is left.
            Assert.Equal((1, 1, 20, 0), (Data.ShotPowerLevel, Data.ShotSpeedLevel, Data.AccumulatedScore, Data.DeathsSinceLastUpgrade));
            // The next shot-power level costs 50 + 50 × 1 = 100.
            Assert.Equal(("20 pts", "Lvl 1", "100"), (Text("AccumulatedScoreText"), Text("ShotPowerLevel"), Text("ShotPowerCost")));
            // Level 1 reads 3 for shooting power and 1.1 for shooting speed, on screen and in the
            // ship's stats below.
            Assert.Equal(("3", "1.1"), (Text("ShootingPower"), Text("ShootingSpeed")));
            var stats = Find<PlayerCharacter>().StatsManager.CurrentStats();
            Assert.Equal((3f, 1.1f), (stats.DamageMultiplierValue, stats.SpeedMultiplierValue));

            Play("click ShotPowerButton"); // 100 > 20
            // The click helper logs this line when the named button is not clickable, since 100
            // points are not affordable.
            Assert.Contains("no active button ShotPowerButton", Output);
            Assert.Equal((1, 20), (Data.ShotPowerLevel, Data.AccumulatedScore));

            // A new boot loads the saved file, so the levels and the balance must survive it.
            Boot();
            Assert.Equal((1, 1, 20), (Data.ShotPowerLevel, Data.ShotSpeedLevel, Data.AccumulatedScore));
            Assert.Equal(3f, Find<PlayerCharacter>().StatsManager.CurrentStats().DamageMultiplierValue);
        }

        // Cost = 50 + 50 × level + floor(60 × coefficient × DPS(level, level) × 1.5); a balance of
        // exactly the cost buys the level and leaves nothing.
        [Theory]
        [InlineData("ShotPower", 2, 150)]      // below level 3: no time part
        [InlineData("ShotPower", 3, 5991)]     // coefficient 1.1, DPS 9 × 6.5
        [InlineData("ShotSpeed", 10, 71020)]   // coefficient 2.9, DPS 27 × 10
        [InlineData("ShotSpeed", 30, 3179990)] // coefficient 21.8 with the level/2 term
        [InlineData("ShotPower", 50, 12211950)] // coefficient 34 with the level/2 term
        public void UpgradeCostFormula(string upgrade, int level, int cost)
        {
            bool power = upgrade == "ShotPower";
            // The balance equals the cost exactly, and the other upgrade stays at level 0.
            Save(new PlayerData { AccumulatedScore = cost, ShotPowerLevel = power ? level : 0, ShotSpeedLevel = power ? 0 : level });
            Boot();

            Play("click UpgradesButton", "click " + upgrade + "Button");

            // Zero left shows the charge was exactly the listed cost.
            Assert.Equal(0, Data.AccumulatedScore);
            Assert.Equal(level + 1, power ? Data.ShotPowerLevel : Data.ShotSpeedLevel);
        }

        [Fact]
        public void SettingsToggleSoundAndQualityAndPersistThem()
        {
            Boot();

            // One click on each: sound off and quality one step up.
            Play("click SettingsButton", "wait 0.5", "click SoundButton", "click QualityButton");

            Assert.Equal(0f, AudioListener.volume);
            Assert.Equal("SoundOff", Named("SoundButton").GetComponent<Image>().sprite.name);
            // The saved quality starts unset (-1), which counts as medium, so one click lands on
            // high and turns full bloom on.
            Assert.True(Camera.main.GetComponent<Kino.Bloom>().enabled); // the unsaved medium steps up to high

            Boot();
            // Both choices are read back from the settings file after a fresh boot.
            Assert.Equal((false, 2), (Settings.SoundEnabled, Settings.GraphicsQuality));
            Assert.Equal(0f, AudioListener.volume);
            Assert.True(Camera.main.GetComponent<Kino.Bloom>().enabled);
        }

        // A saved -1 shows medium without saving it; a click on high steps to low; a saved
        // value above high is clamped. Tiers: low no HDR nor bloom, medium mobile bloom, high full bloom.
        [Theory]
        [InlineData(-1, 0, -1, 1)]
        [InlineData(2, 1, 0, 0)]
        [InlineData(5, 0, 2, 2)]
        public void QualitySettingSteps(int saved, int clicks, int expectedSaved, int tier)
        {
            new FileLoader<PlayerSettings>(EngineHost.PersistentDataPath + "/playerSettings.dat")
                .SaveFile(new PlayerSettings { GraphicsQuality = saved, ApplicationVersion = Application.version });
            Boot();

            Play("click SettingsButton", "wait 0.5");
            for (int i = 0; i < clicks; i++) Play("click QualityButton");

            Assert.Equal(expectedSaved, Settings.GraphicsQuality);
            var camera = Camera.main;
            // The tier decides the camera: HDR on for tiers 1 and 2, full bloom only on 2, mobile
            // bloom only on 1.
            Assert.Equal((tier > 0, tier == 2, tier == 1),
                (camera.allowHDR, camera.GetComponent<Kino.Bloom>().enabled, camera.GetComponent<FastMobileBloom>().enabled));
        }

        [Fact]
        public void BlackScreenForcesLowQualityAndHidesTheQualityToggleForGood()
        {
            SceneBuilder.Boot();
            // Set before the engine runs its first second, so the start-up check sees a black
            // camera background.
            Camera.main.backgroundColor = Color.black;
            EngineHost.Run(1f);

            // Quality is forced to low, and a flag remembers that it was forced.
            Assert.Equal((0, true), (Settings.GraphicsQuality, Settings.NoHdrQualityForced));
            Assert.False(Camera.main.allowHDR);
            Play("click SettingsButton", "wait 0.5");
            Assert.Null(Named("QualityButton"));

            // After a new boot the toggle stays hidden while the sound button remains.
            Boot();
            Play("click SettingsButton", "wait 0.5");
            Assert.Null(Named("QualityButton"));
            Assert.NotNull(Named("SoundButton"));
        }

        [Fact]
        public void PremiumIsAnsweredUnpaid()
        {
            Boot();

            // Without payment, the purchase attempt leaves the button clickable and premium
            // unbought.
            Play("click PremiumButton");

            Assert.True(Named("PremiumButton").GetComponent<Button>().interactable);
            Assert.False(Settings.PremiumPurchased);
        }

        [Fact]
        public void PaidPremiumHidesTheButtonForGood()
        {
            // Set before boot, so the purchase made by the click succeeds.
            InAppPurchaser.Instance.SetPaid(true);
            Boot();

            Play("click PremiumButton");

            Assert.Null(Named("PremiumButton"));
            Assert.True(Settings.PremiumPurchased);
            // Hidden again after reboot, since the purchase is saved in settings.
            Boot();
            Assert.Null(Named("PremiumButton"));
        }

        [Fact]
        public void LeaderboardSignsInAtBootThenShowsTheScoreSent()
        {
            Boot();
            // The sign-in happens at boot, before any click.
            Assert.Contains("[Log] GameServices Sign-In Successfully", Output);
            Play(ScoringRun);
            // Skipping, playing again and waiting returns to the menu, where the leaderboard
            // button is.
            Play("click SkipButton", "wait 1.5", "click PlayAgainButton", "wait 2");
            int best = Data.HighScore;
            Assert.True(best > 0);
            Assert.Equal(GameState.Loadout, CurrentState);

            Play("click LeaderboardButton");

            // The shown board lists the player first with the high score that was sent.
            Assert.Contains("[Leaderboard points_leaderboard ALL_TIME] 1. Player " + best, Output);
        }

        [Theory]
        [InlineData(true, 0)]
        public void ScoresAreSentOnlyInProductionBuilds(bool development, int sent)
        {
            // A development build must not send any score to the leaderboard.
            Boot(development);
            DieAndSkip();

            Assert.Equal(GameState.GameOver, CurrentState);
            NPBinding.GameServices.Scores.TryGetValue("points_leaderboard", out var scores);
            // A missing board counts as zero scores sent.
            Assert.Equal(sent, scores?.Count ?? 0);
        }

        [Fact]
        public void LeaderboardWithoutGameServicesNeitherSignsInNorShows()
        {
            // Set before boot, so the start-up sign-in fails.
            NPBinding.GameServices.Available = false;
            Boot();

            Play("click LeaderboardButton", "click LeaderboardButton");

            Assert.Contains("[Log] Error: Game Services not available", Output);
            // Each of the two clicks logs the error once, and neither signs in nor opens a board.
            Assert.Equal(2, Output.Count(line => line == "[Log] GameServices Error: Game Services not available"));
            Assert.DoesNotContain(Output, line => line.Contains("Sign-In") || line.StartsWith("[Leaderboard"));
        }

        [Fact]
        public void ShareSheetShowsTheTranslatedHighScoreTextWithTheUrl()
        {
            // The share text must carry this saved high score.
            Save(new PlayerData { HighScore = 1234 });
            Boot();

            Play("click ShareButton");

            Assert.Contains("[Share] I scored 1234 points! Can you beat my high score? https://share.example/share", Output);
        }

        [Fact]
        public void RateOpensTheStore()
        {
            Boot();
            DieAndSkip();

            // Rating opens the store page through the URL output.
            Play("click RateButton");

            Assert.Contains("[OpenURL] http://play.google.com/store/apps/details?id=YOUR_ANDROID_APP_ID", Output);
        }

        [Fact]
        public void QualityAutoConfigurerRunsOnTheFirstGameOnly()
        {
            Boot();
            // -1 means no quality has been saved yet, which is what starts the auto configurer in
            // the first game.
            Assert.Equal(-1, Settings.GraphicsQuality);

            Play("touch 540 1300", "drag 472 1300");
            Assert.NotNull(Find<QualityAutoConfigurer>());
            var readings = new System.Collections.Generic.List<int>();
            // Steps at most 25 × 60 frames and stops as soon as the configurer is gone. A frame is
            // recorded each time a new High-framerate line shows up in the output.
            for (int frame = 0; frame < 25 * 60 && Find<QualityAutoConfigurer>() != null; frame++)
            {
                int before = Output.Count(line => line.Contains("detected High framerate"));
                EngineHost.Step();
                if (Output.Count(line => line.Contains("detected High framerate")) > before) readings.Add(frame);
            }

            // Readings come 0.45 s apart, and the two that confirm the high setting are fresh ones.
            Assert.Equal(12, readings.Count);
            // At 60 frames a second, 0.45 s is 27 frames, so the gap between consecutive readings
            // must be 27 or 28.
            Assert.All(readings.Skip(1).Zip(readings, (next, previous) => next - previous), gap => Assert.InRange(gap, 27, 28));
            Assert.Equal("[Log] Quality auto configurer detected High framerate 2 times.",
                Output.Last(line => line.Contains("detected High framerate")));
            Assert.Null(Find<QualityAutoConfigurer>());
            Assert.Equal(1, Settings.GraphicsQuality); // 60 fps tries high, which Android never applies
            Assert.DoesNotContain("[Log] Quality configured to High.", Output);
            // Full bloom stays off, because the quality was left at medium.
            Assert.False(Camera.main.GetComponent<Kino.Bloom>().enabled);
            Boot();
            // The second game starts without a configurer, since a quality is now saved.
            Play("touch 540 1300", "release");
            Assert.Null(Find<QualityAutoConfigurer>());
        }

        [Fact]
        public void TheFpsCounterReadsASteadyFrameRateAlikeInEveryWindow()
        {
            var counter = new GameObject("Fps", typeof(FpsCounter)).GetComponent<FpsCounter>();
            Time.timeScale = 0.8f; // frames of 1/75 s as the counter sees them: each 0.3 s window overshoots
            var readings = new System.Collections.Generic.HashSet<int>();

            for (int i = 0; i < 120; i++)
            {
                EngineHost.Step();
                // Zero readings (before the first window closes) are ignored; only distinct
                // nonzero values are kept.
                if (counter.FramesPerSecond > 0) readings.Add(counter.FramesPerSecond);
            }

            // Every window must give the same reading.
            Assert.Single(readings);
        }

        static void RunUntilConfigured()
        {
            // Runs up to 40 one-second slices, stopping as soon as the configurer has removed
            // itself.
            for (int i = 0; i < 40 && Find<QualityAutoConfigurer>() != null; i++) EngineHost.Run(1f);
        }

        // Under 28 fps counts five low readings, under 45 one; 45–58 counts nothing until the 25 s end.
        [Theory]
        [InlineData(20, 0, 2)]
        [InlineData(40, 0, 10)]
        [InlineData(50, 1, 0)]
        public void QualityAutoConfigurerFollowsTheFrameRate(int fps, int quality, int lowReadings)
        {
            Boot();
            Play("touch 540 1300", "release");
            var counter = Find<FpsCounter>();
            // Disabled so its own updates cannot overwrite the fixed rate set below.
            counter.enabled = false;
            counter.FramesPerSecond = fps;

            RunUntilConfigured();

            Assert.Null(Find<QualityAutoConfigurer>());
            Assert.Equal(quality, Settings.GraphicsQuality);
            // HDR must be off exactly when the quality chosen is low.
            Assert.Equal(quality == 0, !Camera.main.allowHDR);
            Assert.Equal(lowReadings, Output.Count(line => line.Contains("detected Low framerate")));
        }

        [Fact]
        public void DebugMenuActionsInADevelopmentBuild()
        {
            Boot(true);
            var game = (_TheGame.Scripts.StateMachine.States.Game)Navigator.instance.FindState(GameState.Game);

            // Typed values go into input fields before their set buttons are clicked; the
            // orthographic toggle turns the camera perspective.
            Play("click DebugButton", "type PointsToSet 500", "click SetPointsButton", "type StageToSet 3",
                "click SetStageButton", "click OrthographicButton", "click TripleDamageButton");

            Assert.Equal(500, Data.AccumulatedScore);
            Assert.Equal(3, game.GameParameters.CurrentStage.Value);
            Assert.False(Camera.main.orthographic);
            Assert.Equal(3f, Find<PlayerCharacter>().StatsManager.CurrentStats().DamageMultiplierValue);

            // Resets the save and rebuilds the scene; 2 s lets the reload finish.
            Play("click ResetSaveButton", "click ResetSceneButton", "wait 2");
            Assert.Equal(0, Data.AccumulatedScore);
            Assert.True(Camera.main.orthographic); // the scene was rebuilt
            // The Game state object must be a new one.
            Assert.NotSame(game, Navigator.instance.FindState(GameState.Game));
        }

        [Fact]
        public void NoDebugMenuInAProductionBuild()
        {
            Boot();

            Assert.Null(Named("DebugButton"));
            Assert.Null(Find<DebugMenu>());
        }

        // Without ads (unsupported, offline, or an ad not watched to the end) the death goes on to
        // game over with the sound back; the interstitial due after 6 deaths is skipped or closed.
        [Theory]
        [InlineData("unsupported")]
        [InlineData("offline")]
        [InlineData("Skipped")]
        [InlineData("Failed")]
        public void AdsManagerWithoutAWatchedAdGoesOnToGameOver(string mode)
        {
            // With 6 deaths already counted, this death qualifies for the interstitial.
            Save(new PlayerData { DeathsCount = 6 }); // counted before this death: 6 % 3 == 0
            SceneBuilder.Boot();
            // Ad support, reachability and the next ad result are all set before the engine's
            // first second runs.
            Advertisement.isSupported = mode != "unsupported";
            if (mode == "offline") EngineHost.Reachability = NetworkReachability.NotReachable;
            if (mode == "Skipped" || mode == "Failed") Advertisement.NextResult = mode == "Skipped" ? ShowResult.Skipped : ShowResult.Failed;
            EngineHost.Run(1f);

            Play("touch 540 1300", "release", "wait 3");
            // Without ad support no second-chance button exists; otherwise it is clicked and the
            // ad fails or is skipped.
            if (mode == "unsupported") Assert.Null(Named("SecondChanceButton"));
            else Play("click SecondChanceButton");
            Play("wait 2");

            Assert.Equal(GameState.GameOver, CurrentState);
            Assert.Null(Find<PlayerCharacter>());
            // Full volume shows the sound came back after the ad attempt.
            Assert.Equal(1f, AudioListener.volume);
            var shown = Output.Where(line => line.StartsWith("[Ads] showing")).ToList();
            if (mode == "Skipped" || mode == "Failed")
                Assert.Equal(new[] { "rewardedVideoSecondChance: " + mode, "interstitialGameOver: " + mode },
                    shown.Select(line => line.Substring("[Ads] showing ad ".Length)));
            else Assert.Empty(shown);
            // Only when ads are unsupported is the double-score button missing.
            Assert.Equal(mode == "unsupported", Named("DoubleScoreButton") == null);
        }

        [Fact]
        public void EveryCallerWaitingForARewardedVideoIsToldWhenItIsReady()
        {
            Boot();
            int ready = 0;

            // Two requests for the same placement, both made before the video is ready.
            AdsManager.Instance.DoWhenRewardedVideoIsReady(RewardedVideoPlacement.DoubleScore, () => ready++);
            AdsManager.Instance.DoWhenRewardedVideoIsReady(RewardedVideoPlacement.DoubleScore, () => ready++);
            Play("wait 1");

            // Both callbacks run within 1 s, so a second waiter does not replace the first.
            Assert.Equal(2, ready);
        }

        [Fact]
        public void SoundManagerSwitchesFromMenuToGameMusic()
        {
            Boot();
            var sound = _TheGame.Scripts.Sound.SoundManager.Instance;
            // Finds the child audio source with the given name under the sound manager.
            AudioSource Music(string name) => sound.GetComponentsInChildren<AudioSource>().First(s => s.name == name);
            Assert.True(Music("MenuMusic").isPlaying);
            Assert.Equal(0.6f, Music("MenuMusic").volume, 2);
            Assert.False(Music("GameMusic").isPlaying);

            // Starting a game and waiting 1.5 s lets the music change over to the game track at
            // volume 0.6.
            Play("touch 540 1300", "release", "wait 1.5");

            Assert.True(Music("GameMusic").isPlaying);
            Assert.Equal(0.6f, Music("GameMusic").volume, 2);
            Assert.False(Music("MenuMusic").isPlaying);
        }
    }
}
