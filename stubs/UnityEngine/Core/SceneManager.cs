// Stand-in for the engine's scene management (UnityEngine.SceneManagement): scenes are builders the host registers.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        readonly string sceneName;
        internal Scene(string name) { sceneName = name; }
        public string name => sceneName;
        public bool isLoaded => sceneName != null && (sceneName == SceneManager.activeName || sceneName == "DontDestroyOnLoad");
        public static bool operator ==(Scene a, Scene b) => a.sceneName == b.sceneName;
        public static bool operator !=(Scene a, Scene b) => a.sceneName != b.sceneName;
        public override bool Equals(object o) => o is Scene s && s == this;
        public override int GetHashCode() => sceneName?.GetHashCode() ?? 0;
    }

    public static class SceneManager
    {
        internal static string activeName, pendingLoad;

        public static Scene GetSceneByName(string name) => name == activeName ? new Scene(name) : default;
        /// <summary>
        /// Never switches the active scene here: it is true only when the scene is already active,
        /// while Unity makes any loaded scene the active one.
        /// </summary>
        public static bool SetActiveScene(Scene scene) => scene.isLoaded && scene.name == activeName;

        // Happens at the end of the current frame (after destroys).
        public static void LoadScene(string sceneName)
        {
            if (!EngineHost.scenes.ContainsKey(sceneName))
            {
                Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been registered.");
                return;
            }
            pendingLoad = sceneName;
        }
    }
}

