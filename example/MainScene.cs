// Scene "Main": built as inactive roots, fields set, then activated (LoadScene("Main") runs this again).
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using _TheGame.Scripts;
using _TheGame.Scripts.CameraScripts;
using _TheGame.Scripts.StateMachine;
using _TheGame.Scripts.Tracks;
using FlyingWormConsole3;

namespace Example
{
    public static partial class SceneBuilder
    {
        /// <summary>
        /// A component added to an inactive object gets no Awake or OnEnable until the object is
        /// activated. Keeping every root inactive until the final loop therefore lets all
        /// references be assigned before any component wakes.
        /// </summary>
        static void BuildMain()
        {
            var roots = new List<GameObject>();
            // SetActive(false) comes before AddComponent so the added components stay dormant;
            // reversing the two would wake them before their fields are set.
            GameObject Root(string name, params Type[] components)
            {
                var go = new GameObject(name);
                go.SetActive(false);
                roots.Add(go);
                foreach (var type in components) go.AddComponent(type);
                return go;
            }

            var data = Root("DataPersistence", typeof(DataPersistence));

            var sound = Root("SoundManager", typeof(_TheGame.Scripts.Sound.SoundManager));
            // Each audio source is a child of the SoundManager root; a null clip name leaves the
            // source without a clip.
            AudioSource Source(string name, string clip, bool loop)
            {
                var source = Go(name, sound.transform).AddComponent<AudioSource>();
                source.clip = clip == null ? null : Clip(clip);
                source.loop = loop;
                return source;
            }
            // Each Set in the chain yields a SoundManager, so the volume and enable properties can
            // be set on the result next.
            var soundManager = sound.GetComponent<_TheGame.Scripts.Sound.SoundManager>()
                .Set("dynamicEffectSource", Source("DynamicEffects", null, false))
                .Set("staticEffectSource", Source("StaticEffects", null, false))
                .Set("musicSources", new List<AudioSource> { Source("MenuMusic", "MenuTheme", true), Source("GameMusic", "GameTheme", true) });
            soundManager.EffectsVolume = 1f;
            soundManager.MusicVolume = 0.6f;
            soundManager.EffectsEnabled = true;
            soundManager.MusicEnabled = true;

            Root("AdsManager", typeof(AdsManager));
            Root("InputController", typeof(InputController));
            Root("EventSystem", typeof(EventSystem));

            // Camera rig: follows the ship along z; the camera looks down the track from above and behind.
            var rig = Root("CameraRig", typeof(FollowPlayer));
            rig.GetComponent<FollowPlayer>().player = player;
            // Pitched 60 degrees down from 20 units up and 4.65 back, the centre of the view meets
            // the ground about 6.9 units ahead of the rig (20 / tan 60 ≈ 11.55, minus 4.65).
            var cameraGo = Go("Main Camera", rig.transform, new Vector3(0f, 20f, -4.65f),
                typeof(Camera), typeof(AudioListener), typeof(Kino.Bloom), typeof(FastMobileBloom), typeof(SimpleCameraShake));
            cameraGo.tag = "MainCamera";
            cameraGo.transform.localRotation = Quaternion.Euler(60f, 0f, 0f);
            var camera = cameraGo.GetComponent<Camera>();
            camera.orthographic = true;
            // An orthographic size of 10 makes the visible height 20 world units at any distance.
            camera.orthographicSize = 10f;
            camera.backgroundColor = new Color(0.05f, 0.04f, 0.15f, 1f);
            cameraGo.GetComponent<SimpleCameraShake>().shakeCam = cameraGo.transform;
            // Parented to the camera, the background sits 60 units along its view and moves with
            // it.
            var background = Go("Background", cameraGo.transform, new Vector3(0f, 0f, 60f), typeof(ScrollingUVs));
            Model(background, "Quad", "SpaceBackground");
            background.GetComponent<ScrollingUVs>().uvAnimationRate = new Vector2(0.05f, 0f);

            // Both colliders hang off the rig, so they travel with it: the destroyer 18.5 units
            // ahead and the returner 5 units behind.
            var destroyer = Go("ShotsDestroyer", rig.transform, new Vector3(0f, 0f, 18.5f),
                typeof(ShotsDestroyerCollider), typeof(AutoAsignedTransformVariable));
            destroyer.layer = ShotsDestroyerLayer;
            Box(destroyer, Vector3.zero, new Vector3(40f, 20f, 2f), true);
            // The same shotsDestroyerVariable goes to this component, to PlayerController below
            // and to the Game screen prefab, so all three share one variable.
            destroyer.GetComponent<AutoAsignedTransformVariable>().Set("transformVariable", shotsDestroyerVariable);
            var returner = Go("CollectablesReturner", rig.transform, new Vector3(0f, 0f, -5f), typeof(CollectablesPoolReturnableCollider));
            Box(returner, new Vector3(0f, 0.5f, 0f), new Vector3(40f, 10f, 1f), true);

            var navigator = Root("Navigator", typeof(Navigator)).GetComponent<Navigator>();
            navigator.States = new List<_TheGame.Scripts.StateMachine.State>();

            var track = Root("TrackManager", typeof(TrackManager)).GetComponent<TrackManager>();
            // TrackManager, PlayerController, the camera rig and the prefabs all take the same
            // player value.
            track.CurrentPLayerPosition = player;
            track.Set("desiredSegmentCount", 5).Set("segmentRemovalDistance", -2f).Set("segmentsProvider", segmentsProvider);

            var controller = Root("PlayerController", typeof(PlayerController)).GetComponent<PlayerController>();
            controller.Set("player", player);
            controller.ShotsDestroyerCollider = shotsDestroyerVariable;

            // The Canvas needs a RectTransform from creation, so it bypasses Root but repeats its
            // two steps: deactivate, then register for activation.
            var canvasGo = new GameObject("Canvas", typeof(RectTransform));
            canvasGo.SetActive(false);
            roots.Add(canvasGo);
            var canvas = canvasGo.AddComponent<Canvas>();
            canvasGo.AddComponent<ChildrenCounter>();

            // The high-score marker beside the track (shown from the second run on).
            var marker = Root("HighScoreMarker", typeof(HighScoreInWorldController));
            marker.transform.position = new Vector3(-4f, 0f, -10f);
            Model(Go("Line", marker.transform), "MarkerLine", "Glow");
            // The label is a world-space TextMeshPro turned toward the main camera by its
            // billboard, and the marker scrolls with the shared scrollVelocity.
            var markerLabel = Go("HighScoreLabel", marker.transform, new Vector3(0f, 1f, 0f), typeof(CameraFacingBillboard)).AddComponent<TextMeshPro>();
            markerLabel.GetComponent<CameraFacingBillboard>().m_Camera = camera;
            marker.GetComponent<HighScoreInWorldController>().Set("highScoreInWorld", markerLabel).ScrollVelocity = scrollVelocity;

            // Scenery: glowing edges, a horizon kept at the top of the screen, drifting stars and a scrolling grid.
            var environment = Root("Environment", typeof(GlowAnimation));
            environment.GetComponent<GlowAnimation>().Set("glowMaterial", glowMaterial);
            // The stars start 40 units ahead and 5 below and scroll with the same scrollVelocity
            // as the high-score marker, inverted and repeating.
            var stars = Go("Stars", environment.transform, new Vector3(0f, -5f, 40f), typeof(ObstacleScroller));
            Particles(stars, 5f, true, Color.white);
            var scroller = stars.GetComponent<ObstacleScroller>();
            scroller.ScrollVelocity = scrollVelocity;
            scroller.inverse = true;
            scroller.Repeate = true;
            var grid = Go("Grid", environment.transform, new Vector3(0f, -1f, 0f), typeof(ScrollRepeate));
            Model(grid, "GridMesh", "Glow");
            var gridScroll = grid.GetComponent<ScrollRepeate>();
            // Moves the grid back by one track row over half a second; negative z is toward the
            // camera.
            gridScroll.moveBy = new Vector3(0f, 0f, -TrackSegment.RowLength);
            gridScroll.duration = 0.5f;
            var horizon = Root("Horizon", typeof(FollowTopScreen));
            Model(horizon, "HorizonMesh", "Glow");

            Root("ConsoleProRemoteServer", typeof(ConsoleProRemoteServer), typeof(_TheGame.Scripts.DontDestroyOnLoad));

            // Loader gets every scene object and prefab it needs through one Set chain. The prefab
            // fields come from BuildPrefabs, so they are null unless that ran first.
            var loader = Root("Loader", typeof(Loader)).GetComponent<Loader>();
            loader.Set("mainCamera", camera)
                .Set("trackManager", track)
                .Set("playerController", controller)
                .Set("navigator", navigator)
                .Set("segmentsProvider", segmentsProvider)
                .Set("targetCubePrefab", cubePrefab)
                .Set("qualityConfigurerPrefab", qualityConfigurerPrefab)
                .Set("canvas", canvas)
                .Set("mainMenuScreenPrefab", mainMenuPrefab)
                .Set("gameScreenPrefab", gamePrefab)
                .Set("gameOverScreenPrefab", gameOverPrefab)
                .Set("debugMenuPrefab", debugMenuPrefab)
                .Set("settingsWidgetPrefab", settingsWidgetPrefab)
                .Set("gameParameters", gameParameters)
                .Set("playerParameters", playerParameters);

            // Activation follows creation order, and SetActive(true) runs Awake and OnEnable at
            // once. DataPersistence and SoundManager therefore wake before Navigator, TrackManager
            // and, last, Loader.
            foreach (var root in roots) root.SetActive(true);
        }
    }
}
