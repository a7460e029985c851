using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Example;
using UnityEngine;
using UnityEngine.Advertisements;
using VoxelBusters.NativePlugins;
using Xunit;
using _TheGame.Scripts;
using _TheGame.Scripts.GameServices;
using _TheGame.Scripts.StateMachine;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Each test gets its own save folder, a fresh engine and fresh services; what the game prints
    /// is kept in Output.
    /// </summary>
    public abstract class SceneTest : IDisposable
    {
        protected readonly List<string> Output = new List<string>();
        private readonly string dataPath;

        protected SceneTest()
        {
            dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dataPath);
            EngineHost.PersistentDataPath = dataPath;
            EngineHost.Output = Output.Add;
            Advertisement.Reset();
            InAppPurchaser.Instance.SetPaid(false);
            UnityEngine.RemoteSettings.Values.Clear();
            NPBinding.GameServices.Scores.Clear();
            NPBinding.GameServices.Available = true;
            // The game services wrapper is a process-wide singleton: a sign-in must not leak in.
            typeof(LeaderboardsService).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static)
                .SetValue(null, null);
        }

        /// <summary>Boots the app as the example does and runs its first second.</summary>
        protected void Boot(bool development = false)
        {
            SceneBuilder.Boot(development);
            EngineHost.Run(1f);
        }

        /// <summary>Runs command-script lines (the example's language).</summary>
        protected void Play(params string[] lines)
        {
            foreach (var line in lines) Commands.Execute(line);
        }

        // Starts a run, lets the idle ship hit the first row, refuses the second chance.
        protected void DieAndSkip() => Play("touch 540 1300", "release", "wait 3", "click SkipButton", "wait 1");

        protected GameState CurrentState => Navigator.instance.topState.GetName();

        protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

        protected static GameObject Named(string name) =>
            EngineHost.AllGameObjects.FirstOrDefault(go => go.name == name && go.activeInHierarchy);

        protected IEnumerable<string> Errors =>
            Output.Where(line => line.StartsWith("[Exception]") || line.StartsWith("[Error]"));

        public virtual void Dispose()
        {
            EngineHost.Reset();
            EngineHost.Output = Console.WriteLine;
            try { Directory.Delete(dataPath, true); } catch (IOException) { }
        }
    }
}
