// Stand-in for the engine's player loop (UnityEngine): the host steps frames, feeds input and builds scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        public const float FrameTime = 1f / 60f;

        public static Action<string> Output = Console.WriteLine;
        public static bool PointerOverUI { get; set; }
        public static bool DebugBuild { get; set; }
        public static int ScreenWidth { get; set; } = 1080;
        public static int ScreenHeight { get; set; } = 1920;
        public static string PersistentDataPath { get; set; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Game");
        public static bool QuitRequested { get; internal set; }
        public static int? PinnedSeed { get; set; }
        public static NetworkReachability Reachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static IEnumerable<GameObject> AllGameObjects => Objects.FindAll(g => !g.destroyed);

        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<(Object obj, float at)> pendingDestroy = new List<(Object, float)>();

        // Input fed by the host, applied at the start of the next frame.
        internal static Touch touch;
        internal static bool touchLive;
        static bool downPending, movePending, upPending;
        static Vector2 pendingPos;
        internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static HashSet<KeyCode> keysPending = new HashSet<KeyCode>();

        public static void RegisterScene(string name, Action build) => scenes[name] = build;
        public static void DefineLayer(int index, string name) => LayerMask.Names[index] = name;
        public static void TouchDown(Vector2 screenPoint) { pendingPos = screenPoint; downPending = true; upPending = false; }
        public static void TouchMove(Vector2 screenPoint) { pendingPos = screenPoint; movePending = true; }
        public static void TouchUp() { if (touchLive || downPending) upPending = true; }
        public static void PressKey(KeyCode key) => keysPending.Add(key);

        public static void Reset(int seed = 0)
        {
            for (int round = 0; round < 5 && Objects.Count > 0; round++)
            {
                foreach (var go in Objects.ToArray()) if (go.transform.parent == null) DestroyNow(go);
                Objects.RemoveAll(g => g.destroyed);
            }
            Objects.Clear();
            pendingDestroy.Clear();
            Coroutines.All.Clear();
            Time.Reset();
            touchLive = downPending = movePending = upPending = false;
            touch = default; pendingPos = default;
            keysDown.Clear(); keysPending.Clear();
            LayerMask.ResetNames();
            Physics.Reset();
            PinnedSeed = seed;
            Random.InitState(seed);
            DebugBuild = false; PointerOverUI = false; QuitRequested = false;
            ScreenWidth = 1080; ScreenHeight = 1920;
            Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Application.targetFrameRate = -1;
            scenes.Clear();
            SceneManager.activeName = SceneManager.pendingLoad = null;
            Resources.Cache.Clear();
            AudioListener.volume = 1f;
            RenderTexture.active = null;
        }

        public static void Run(float seconds)
        {
            int n = Mathf.CeilToInt(seconds / FrameTime);
            for (int i = 0; i < n; i++) Step();
        }

        // One frame: Start, fixed steps (FixedUpdate + triggers), Update, coroutines, LateUpdate,
        // end-of-frame coroutines, destroys, scene load.
        public static void Step()
        {
            Time.frames++;
            // Each frame advances exactly FrameTime of unscaled time, unlike Unity, where frame
            // time follows real elapsed time.
            Time.unscaled += FrameTime;
            Time.scaledTime += FrameTime * Time.scale;
            UpdateInput();
            StartPass();
            // Fixed steps per frame have no upper limit, unlike Unity, which caps them with
            // Time.maximumDeltaTime.
            while (Time.fixedT + Time.fixedDeltaTime <= Time.scaledTime + 1e-5f)
            {
                Time.fixedT += Time.fixedDeltaTime;
                Time.inFixed = true;
                try { Pass(m => m.FixedUpdate); Physics.DetectTriggers(); }
                finally { Time.inFixed = false; }
            }
            Pass(m => m.Update, true);
            Coroutines.Run(false);
            Pass(m => m.LateUpdate);
            Coroutines.Run(true);
            // Destroys take effect only after LateUpdate and the end-of-frame coroutines, so those
            // coroutines still see objects destroyed this frame, whereas Unity completes
            // destruction after the Update loop, before rendering and WaitForEndOfFrame.
            ProcessDestroys();
            if (SceneManager.pendingLoad != null) LoadPending();
        }

        static void UpdateInput()
        {
            var k = keysDown; keysDown = keysPending; keysPending = k; keysPending.Clear();
            if (touchLive && touch.phase == TouchPhase.Ended) touchLive = false;
            if (downPending)
            {
                downPending = movePending = false;
                touchLive = true;
                // Only one touch is modelled, always with finger 0, unlike Unity, which can report
                // several touches at once.
                touch = new Touch { fingerId = 0, position = pendingPos, phase = TouchPhase.Began };
            }
            else if (touchLive)
            {
                touch.position = pendingPos;
                touch.phase = upPending ? TouchPhase.Ended : movePending ? TouchPhase.Moved : TouchPhase.Stationary;
                upPending = movePending = false;
            }
        }

        static void StartPass()
        {
            foreach (var go in Objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                var comps = go.components;
                for (int i = 0, n = comps.Count; i < n && i < comps.Count; i++)
                {
                    var c = comps[i];
                    if (!c.started && c.awoken && !c.destroyed && c.IsEnabled && go.activeInHierarchy) RunStart(c);
                }
            }
        }

        static void RunStart(Component c)
        {
            c.started = true;
            var r = Call(c, c.msgs.Start);
            if (r is IEnumerator e && c is MonoBehaviour mb && mb.go.activeInHierarchy) mb.StartCoroutine(e);
        }

        /// <summary>
        /// Objects are visited in creation order and components in the order they were added, with
        /// no script execution order applied, unlike Unity, which honours execution order settings.
        /// </summary>
        static void Pass(Func<Messages, MethodInfo> pick, bool start = false)
        {
            foreach (var go in Objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                var comps = go.components;
                for (int i = 0, n = comps.Count; i < n && i < comps.Count; i++)
                {
                    var c = comps[i];
                    var m = pick(c.msgs);
                    if (m == null || c.destroyed || !c.awoken || !c.IsEnabled) continue;
                    if (!go.activeInHierarchy) break;
                    if (!c.started) { if (!start) continue; RunStart(c); if (c.destroyed || !c.IsEnabled || !go.activeInHierarchy) continue; }
                    Call(c, m);
                }
            }
        }

        internal static object Call(Object target, MethodInfo m, object arg = null)
        {
            if (m == null) return null;
            try { return m.Invoke(target, arg == null || m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { LogException(e.InnerException ?? e); }
            return null;
        }

        internal static void LogException(Exception e) => Output?.Invoke("[Exception] " + e);

        // Awake (once) and OnEnable for a component whose object is active.
        internal static void Wake(Component c)
        {
            if (!c.awoken) { c.awoken = true; Call(c, c.msgs.Awake); }
            if (c.destroyed || !c.go.activeInHierarchy) return;
            if (c.IsEnabled && !c.enabledCalled) { c.enabledCalled = true; Call(c, c.msgs.OnEnable); }
        }

        internal static void Activate(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (!c.destroyed) Wake(c);
            }
            foreach (var t in go.transform.children.ToArray())
                if (t.gameObject.activeSelf && go.activeInHierarchy) Activate(t.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                if (c.enabledCalled) { c.enabledCalled = false; Call(c, c.msgs.OnDisable); }
                if (c is MonoBehaviour mb) Coroutines.StopAll(mb);
            }
            foreach (var t in go.transform.children.ToArray())
                if (t.gameObject.activeSelf) Deactivate(t.gameObject);
        }

        internal static void SendTrigger(GameObject go, Collider other, bool enter)
        {
            foreach (var c in go.components.ToArray())
                if (!c.destroyed && c.awoken) Call(c, enter ? c.msgs.OnTriggerEnter : c.msgs.OnTriggerExit, other);
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (obj == null) return;
            pendingDestroy.Add((obj, t > 0 ? Time.scaledTime + t : float.NegativeInfinity));
        }

        static void ProcessDestroys()
        {
            for (int round = 0; round < 10 && pendingDestroy.Count > 0; round++)
            {
                var due = pendingDestroy.FindAll(p => p.at <= Time.scaledTime);
                if (due.Count == 0) break;
                pendingDestroy.RemoveAll(p => p.at <= Time.scaledTime);
                foreach (var p in due) DestroyNow(p.obj);
            }
            Objects.RemoveAll(g => g.destroyed);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go);
                DestroyTree(go);
                var p = go.transform.parentT;
                if (p != null) p.children.Remove(go.transform);
            }
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not allowed.");
            else if (obj is Component c)
            {
                if (c.enabledCalled) { c.enabledCalled = false; Call(c, c.msgs.OnDisable); }
                DestroyComponent(c);
                c.go.components.Remove(c);
            }
            else
            {
                if (obj is ScriptableObject) Call(obj, Messages.For(obj.GetType()).OnDestroy);
                obj.destroyed = true;
            }
        }

        static void DestroyTree(GameObject go)
        {
            foreach (var c in go.components.ToArray()) if (!c.destroyed) DestroyComponent(c);
            foreach (var t in go.transform.children.ToArray()) DestroyTree(t.gameObject);
            go.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.awoken) Call(c, c.msgs.OnDestroy);
            if (c is MonoBehaviour mb) Coroutines.StopAll(mb);
            c.destroyed = true;
        }

        static void LoadPending()
        {
            var name = SceneManager.pendingLoad;
            SceneManager.pendingLoad = null;
            foreach (var go in Objects.ToArray())
                if (!go.destroyed && go.transform.parent == null && !go.dontDestroy) DestroyNow(go);
            Objects.RemoveAll(g => g.destroyed);
            SceneManager.activeName = name;
            scenes[name]();
        }
    }

    // Engine messages found by name on a class or any base class, any visibility; cached per type.
    internal sealed class Messages
    {
        internal MethodInfo Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy, OnTriggerEnter, OnTriggerExit;
        static readonly Dictionary<Type, Messages> cache = new Dictionary<Type, Messages>();

        internal static Messages For(Type t)
        {
            if (cache.TryGetValue(t, out var m)) return m;
            return cache[t] = new Messages
            {
                Awake = Find(t, "Awake"), OnEnable = Find(t, "OnEnable"), Start = Find(t, "Start"),
                FixedUpdate = Find(t, "FixedUpdate"), Update = Find(t, "Update"), LateUpdate = Find(t, "LateUpdate"),
                OnDisable = Find(t, "OnDisable"), OnDestroy = Find(t, "OnDestroy"),
                OnTriggerEnter = Find(t, "OnTriggerEnter", true), OnTriggerExit = Find(t, "OnTriggerExit", true)
            };
        }

        static MethodInfo Find(Type t, string name, bool collider = false)
        {
            const BindingFlags f = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (var c = t; c != null && c != typeof(Object); c = c.BaseType)
                foreach (var m in c.GetMethods(f))
                {
                    if (m.Name != name || m.IsAbstract || m.ContainsGenericParameters) continue;
                    var ps = m.GetParameters();
                    if (ps.Length == 0 || (collider && ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(typeof(Collider)))) return m;
                }
            return null;
        }
    }
}
