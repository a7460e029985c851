/*
 * Checks that saved player data and settings are read back on the next boot, and that a changed
 * app version clears only the rating flag. It also checks that unreadable save files fall back to
 * defaults and that small scene behaviours run. Each test boots through the SceneTest helpers. It
 * then compares the live Data and Settings with what FileLoader reads from the same files in the
 * per-test folder.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using _TheGame.Scripts;
using _TheGame.Scripts.StateMachine;
using static Game.Tests.MenuAndServicesTests;

namespace Game.Tests
{
    public class PersistenceTests : SceneTest
    {
        static string SettingsFile => EngineHost.PersistentDataPath + "/playerSettings.dat";
        static string DataFile => EngineHost.PersistentDataPath + "/playerData.dat";

        [Fact]
        public void DeathDataSurvivesAReboot()
        {
            Boot();
            DieAndSkip();
            Assert.Equal(GameState.GameOver, CurrentState);

            // The second Boot must reload the death from disk. Reading the file afterwards shows
            // the count was saved, not only kept in memory.
            Boot();

            Assert.Equal((1, 1), (Data.DeathsCount, Data.DeathsSinceLastUpgrade));
            Assert.Equal(1, new FileLoader<PlayerData>(DataFile).LoadFile().DeathsCount);
        }

        // Another version clears AppRated; other settings stay.
        [Theory]
        [InlineData("0.9", false)]
        [InlineData("1.0", true)]
        public void VersionChangeClearsAppRated(string savedVersion, bool appRated)
        {
            // Written before Boot so the game loads it at start. Only the mismatched version (0.9
            // against 1.0) clears AppRated. SoundEnabled stays false in both cases, and 1.0 is
            // saved back as the version.
            new FileLoader<PlayerSettings>(SettingsFile).SaveFile(new PlayerSettings
                { ApplicationVersion = savedVersion, AppRated = true, SoundEnabled = false });

            Boot();

            Assert.Equal((appRated, false, "1.0"), (Settings.AppRated, Settings.SoundEnabled, Settings.ApplicationVersion));
            var saved = new FileLoader<PlayerSettings>(SettingsFile).LoadFile();
            Assert.Equal((appRated, "1.0"), (saved.AppRated, saved.ApplicationVersion));
        }

        [Fact]
        public void CorruptFilesLoadDefaults()
        {
            // Malformed XML and an empty file should each log one "[Log] Error: " line. Errors
            // does not match that prefix, so Errors catches only other failures.
            File.WriteAllText(DataFile, "<PlayerData>not xml");
            File.WriteAllText(SettingsFile, "");

            Boot();

            Assert.Equal((0, 0, 0), (Data.AccumulatedScore, Data.HighScore, Data.DeathsCount));
            Assert.Equal((true, -1, false), (Settings.SoundEnabled, Settings.GraphicsQuality, Settings.PremiumPurchased));
            Assert.Equal(2, Output.Count(line => line.StartsWith("[Log] Error: ")));
            Assert.Equal(GameState.Loadout, CurrentState);
            Assert.Empty(Errors);
        }

        // The small components of the scene do their part: the hint hand sways and pulses on the first
        // run only, the background scrolls, the edges glow, the grid and horizon move, the marker label
        // faces the camera, one remote console survives loads.
        [Fact]
        public void SceneComponentsRun()
        {
            Boot();
            var hand = Named("Hand").transform;
            var background = Named("Background").GetComponent<Renderer>().materials[0];
            var grid = Named("Grid").transform;
            var glow = grid.GetComponent<Renderer>().sharedMaterial;
            var before = (hand.localPosition.x, hand.localScale.x, background.GetTextureOffset("_MainTex").x,
                glow.GetColor("_EmissionColor"), grid.position.z);
            Play("wait 0.4");
            Assert.NotEqual(before.Item1, hand.localPosition.x);
            Assert.InRange(hand.localScale.x, 0.85f, 0.99f);
            Assert.NotEqual(before.Item3, background.GetTextureOffset("_MainTex").x);
            Assert.NotEqual(before.Item4, glow.GetColor("_EmissionColor"));
            // The grid must have scrolled back by less than one track row.
            Assert.InRange(grid.position.z, -TrackSegment.RowLength, -0.01f);
            Assert.Equal(CameraUtils.ScreenMiddleTopToWorldGroundPosition().z, Named("Horizon").transform.position.z, 3);

            Play(ScoringRun);
            Play("click SkipButton", "wait 1.5");
            Play("click PlayAgainButton", "wait 2");

            Assert.Equal(GameState.Loadout, CurrentState);
            // The hint hand runs only on the first run, so it is gone after Play Again.
            Assert.Null(Named("Hand"));
            Assert.Equal(Data.HighScore.ToString(), Named("HighScoreLabel").GetComponent<TMPro.TMP_Text>().text);
            // A distance near zero means the label's forward points straight back at the camera.
            Assert.InRange(Vector3.Distance(-Camera.main.transform.forward, Named("HighScoreLabel").transform.forward), 0f, 1e-4f);
            Assert.Single(EngineHost.AllGameObjects, go => go.name == "ConsoleProRemoteServer");
        }
    }
}
