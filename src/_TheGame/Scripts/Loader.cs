/*
 * Bootstraps the Main scene. On Start it makes that scene active, sets up translation, remote
 * configuration, leaderboard sign-in and the frame rate, and builds the target-cube pool and the
 * stage controller. It then creates the quality configurer and the three screen states and hands
 * the screens to the navigator. Progress goes out through the static OnStartProgress event at
 * fixed fractions (0, 0.3, 0.6, 1), and completion through OnLoadFinish. Both events are reset to
 * no-op handlers right after completion, so each listener hears one load at most. Screens are
 * created under the canvas, and a debug menu is added outside production.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using _TheGame.RemoteSettings;
using _TheGame.Scripts.AppRating;
using _TheGame.Scripts.CameraScripts;
using _TheGame.Scripts.GameServices;
using _TheGame.Scripts.Pools;
using _TheGame.Scripts.Settings;
using _TheGame.Scripts.Sharing;
using _TheGame.Scripts.StateMachine;
using _TheGame.Scripts.StateMachine.States;
using _TheGame.Scripts.Stages;
using _TheGame.Scripts.Tracks;
using _TheGame.Scripts.Utils;
using Translator.Client;
using Translator.Core;
using Object = UnityEngine.Object;

namespace _TheGame.Scripts
{
    public class Loader : MonoBehaviour
    {
        /// <summary>
        /// Both static events start with an empty lambda so they can be raised without a null
        /// check; ClearEventCallbacks restores that state.
        /// </summary>
        public static event Action<float> OnStartProgress = _ => { };
        public static event Action OnLoadFinish = () => { };

        [SerializeField] private Camera mainCamera;
        [SerializeField] private TrackManager trackManager;
        [SerializeField] private PlayerController playerController;
        [SerializeField] private Navigator navigator;
        [SerializeField] private SegmentsProvider segmentsProvider;
        [SerializeField] private TargetCube targetCubePrefab;
        [SerializeField] private QualityConfigurer qualityConfigurerPrefab;

        [Header("Screens")]
        [SerializeField] private Canvas canvas;
        [SerializeField] private MainMenu mainMenuScreenPrefab;
        [SerializeField] private Game gameScreenPrefab;
        [SerializeField] private GameOver gameOverScreenPrefab;
        [SerializeField] private DebugMenu debugMenuPrefab;
        [SerializeField] private SettingsWidget settingsWidgetPrefab;

        [Header("Variables")]
        [SerializeField] private GameParameters gameParameters;
        [SerializeField] private PlayerParameters playerParameters;
        private GameObjectPool<TargetCube> targetCubesPool;
        public static bool IsFirstRun = true;

        private void Start()
        {
            SceneManager.SetActiveScene(SceneManager.GetSceneByName("Main"));
            OnStartProgress(0);

            OnStartProgress(0.3f);
            InitGame();
        }

        private void OnDestroy()
        {
            segmentsProvider.CleanUp();
        }

        private void InitGame()
        {
            // The translator must exist first, because InstantiateAppRater reads it back through
            // TranslatorProvider.GetTranslator.
            TranslatorProvider.InitializeTranslator(ApplicationLanguage.GetCurrent());

            AppRater appRater = InstantiateAppRater();
            OnStartProgress(0.3f);

            InitializeApplication();
            // Seed from the system clock, so each launch gets its own sequence.
            UnityEngine.Random.InitState(Environment.TickCount);

            targetCubesPool = new PooleableGameObjectPool<TargetCube>(targetCubePrefab);

            var stagesController = new StagesController(gameParameters);
            // Preloading 45 cubes is asynchronous and has no handlers, so initialization goes on
            // without waiting for it; AddTo disposes the subscription when this GameObject is
            // destroyed.
            targetCubesPool
                .PreloadAsync(45, 1)
                .Subscribe()
                .AddTo(gameObject);
            // LoadStats runs before InitializeStage, so gameParameters already holds the base
            // damage from the saved levels when the stage is initialized.
            LoadStats();
            stagesController.InitializeStage();

            // The segments provider receives the same pool, which may still be preloading.
            segmentsProvider.Initialize(targetCubesPool);

            OnStartProgress(0.6f);
            // The quality configurer is built before the screens because both the main menu's
            // settings widget and the game screen receive it.
            var qualityConfigurer = Instantiate(qualityConfigurerPrefab);
            qualityConfigurer.Initialize(mainCamera);
            InstantiateScreens(qualityConfigurer, stagesController, LeaderboardsService.Instance, appRater);

            OnStartProgress(1f);

            // Listeners are notified before ClearEventCallbacks, which then drops every subscriber
            // to both events.
            OnLoadFinish();
            ClearEventCallbacks();

            if (!ApplicationEnvironment.IsProduction())
            {
                InstantiateDebugMenu();
            }
        }

        private AppRater InstantiateAppRater()
        {
            Translator.Core.Translator translator = TranslatorProvider.GetTranslator();
            var appRaterTexts = new AppRaterTexts(translator);
            return new AppRater(appRaterTexts);
        }

        private void InstantiateDebugMenu()
        {
            DebugMenu debugMenu = InstantiateScreen(debugMenuPrefab);
            debugMenu.Initialize(gameParameters);
        }

        private void InstantiateScreens(QualityConfigurer qualityConfigurer, StagesController stagesController, LeaderboardsService leaderboardsService, AppRater appRater)
        {
            // A single AppSharer instance is shared by the main menu and the game over screen.
            var appSharer = new AppSharer();
            MainMenu mainMenu = LoadMainMenuScreen(qualityConfigurer, leaderboardsService, appSharer);
            Game game = LoadGameScreen(qualityConfigurer, stagesController, leaderboardsService);
            GameOver gameOver = LoadGameOverScreen(appRater, appSharer);

            // The states reach the navigator in the order main menu, game, game over.
            navigator.SetStates(new List<State> { mainMenu, game, gameOver });
        }

        private GameOver LoadGameOverScreen(AppRater appRater, AppSharer appSharer)
        {
            GameOver gameOver = InstantiateScreen(gameOverScreenPrefab);
            gameOver.Initialize(appRater, appSharer);
            return gameOver;
        }

        private Game LoadGameScreen(QualityConfigurer qualityConfigurer, StagesController stagesController, LeaderboardsService leaderboardsService)
        {
            Game game = InstantiateScreen(gameScreenPrefab);
            game.Initialize(stagesController, trackManager, qualityConfigurer, playerController, leaderboardsService);
            return game;
        }

        /// <summary>
        /// Static because it only touches global services: remote configuration, leaderboard
        /// authentication and a 60 fps target frame rate.
        /// </summary>
        private static void InitializeApplication()
        {
            RemoteConfiguration.Initialize();
            LeaderboardsService.Instance.Authenticate();
            Application.targetFrameRate = 60;
        }

        private MainMenu LoadMainMenuScreen(
            QualityConfigurer qualityConfigurer,
            LeaderboardsService leaderboardsService,
            AppSharer appSharer)
        {
            MainMenu mainMenu = InstantiateScreen(mainMenuScreenPrefab);
            // The settings widget is parented to the menu's content transform and gets the quality
            // configurer before the menu is initialized with the widget.
            SettingsWidget settingsWidget = Instantiate(settingsWidgetPrefab, mainMenu.ContentTransform);
            settingsWidget.SetQualityConfigurer(qualityConfigurer);
            mainMenu.Initialize(leaderboardsService, settingsWidget, appSharer);
            return mainMenu;
        }

        /// <summary>
        /// Every screen is parented to the canvas transform; the generic type gives callers the
        /// component type back without a cast.
        /// </summary>
        private T InstantiateScreen<T>(T prefab) where T : Object
        {
            return Instantiate(prefab, canvas.transform);
        }

        /// <summary>
        /// The persisted shot power and shot speed levels set the player's multipliers, then the
        /// resulting damage is stored as the base damage per second.
        /// </summary>
        private void LoadStats()
        {
            playerParameters.SetDamageMultiplierByLevel(DataPersistence.Instance.Data.ShotPowerLevel);
            playerParameters.SetSpeedMultiplierByLevel(DataPersistence.Instance.Data.ShotSpeedLevel);
            gameParameters.SetCurrentAsBaseDamagePerSecond();
        }

        /// <summary>
        /// Assigning fresh no-op delegates discards every subscriber; otherwise the static events
        /// would keep them referenced for the life of the application.
        /// </summary>
        private static void ClearEventCallbacks()
        {
            OnStartProgress = _ => { };
            OnLoadFinish = () => { };
        }
    }
}
