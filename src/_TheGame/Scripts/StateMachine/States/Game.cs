/*
 * Runs one play session, from entering the state to handing off to the game-over screen. Enter
 * sets up quality and session state, starts the track spawning and gives the track manager its
 * cube callbacks. Scores from cubes collect in a buffer, and a 0.1-second interval moves them into
 * CurrentScore, the label and the high-score check. A collision destroys the player, whose
 * destroyed callback pauses the clock, stops the track, and either offers a one-time second chance
 * or, after WaitBeforeGameOver, runs the game-over sequence. That sequence waits for the exit
 * animation and the menu hiding, may show an interstitial, resets the camera and switches to
 * GameOver.
 */
using System;
using System.Collections;
using DG.Tweening;
using MoreMountains.Tools;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using _TheGame.Scripts.CameraScripts;
using _TheGame.Scripts.Enums;
using _TheGame.Scripts.GameServices;
using _TheGame.Scripts.Settings;
using _TheGame.Scripts.Sound;
using _TheGame.Scripts.Stages;
using _TheGame.Scripts.Tracks;
using _TheGame.Scripts.Upgrades;
using _TheGame.Scripts.Utils;

namespace _TheGame.Scripts.StateMachine.States
{
    public class Game : State
    {
        [SerializeField] private TransformVariable shotsDestroyerCollider;
        [SerializeField] private GameObject instructionsPrefab;
        [SerializeField] private QualityAutoConfigurer qualityAutoConfigurerPrefab;
        [SerializeField] private Animator animator;
        [SerializeField] private SecondChanceWidget secondChanceMenu;

        [Header("Player")] public PlayerVariable Player;
        public PlayerCharacter PayerPrefab;

        [Header("Valores de inicio")] private int MinHp = 1;
        private int MaxHp = 3;

        [Header("Configuracion de Obstaculos")] private TargetCubePool targetCubePool;

        public GameParameters GameParameters;
        private int lastLanesCount;

        /// <summary>
        /// Seconds between the player's destruction and the game-over sequence, used only when no
        /// second chance is offered.
        /// </summary>
        public float WaitBeforeGameOver = 0.5f;

        [Header("UI")] public TMPro.TextMeshProUGUI ScoreText; // Puntaje
        public int CurrentScore;

        private Tweener scoreTweener;

        private TrackManager trackManager;
        private StagesController stagesController;
        private QualityConfigurer qualityConfigurer;
        private PlayerController playerController;
        private LeaderboardsService leaderboardsService;

        private float screenToWorldRatioX;
        private float nextSpawn;
        private float enterInGameStateTime;
        /// <summary>
        /// Cleared on every Enter and set once a second chance is accepted, so each session allows
        /// at most one revive.
        /// </summary>
        private bool usedSecondChance;
        private bool powerUpSpawned;
        /// <summary>
        /// Play time frozen at the moment the player died; RestoreSavedTime rebuilds
        /// enterInGameStateTime from it when play resumes.
        /// </summary>
        private float elapsedTime;

        public GameObject playerRespawnFX;
        /// <summary>
        /// Buffer written by the cube callbacks and drained into CurrentScore by the 0.1-second
        /// interval.
        /// </summary>
        private int accumulatedScoreToAdd;
        /// <summary>
        /// Session start time; unlike enterInGameStateTime it is never shifted, so the game-time
        /// metric includes death pauses and the second-chance menu.
        /// </summary>
        private float initialTime;
        /// <summary>
        /// Stored high score read at Enter; CheckNewHighScore compares against this snapshot, not
        /// against the live stored value.
        /// </summary>
        private int currentHighScore;
        private bool highScoreReached;
        private SlowMotionController slowMotionController;
        /// <summary>
        /// Captured in InitState so ResetCameraSize can undo every relative expansion move made
        /// during the session.
        /// </summary>
        private Vector3 cameraStartLocalPosition;

        private void Awake()
        {
            // Passes a delegate rather than a value, so anything reading
            // GameParameters.ElapsedTime gets the live result of GetTiempoTranscurrido.
            GameParameters.ElapsedTime = GetTiempoTranscurrido;
            slowMotionController = new SlowMotionController();
        }


        public override void Enter(State from)
        {
            gameObject.SetActive(true);
            AutoConfigureQuality();
            InitState();
            StartPlaying();
            UpdateLabels();
            Metrics.StartGame();
            SoundManager.Instance.PlayBackgroundMusic("GameMusic");
            Loader.IsFirstRun = false;
            InitHighScore();
            Player.Value.OnPlayerDestroyed = OnPlayerDestroyed;
        }

        public int HighScoreBeforeSession => currentHighScore;

        private void InitHighScore()
        {
            currentHighScore = DataPersistence.Instance.Data.HighScore;
            highScoreReached = false;
        }

        private void InitState()
        {
            // Baseline for camera expansion: the camera only grows when a later segment has more
            // lanes than this.
            lastLanesCount = trackManager.CurrentSegmentLanes;
            cameraStartLocalPosition = Camera.main.transform.localPosition;
            initialTime = Time.time;
            // The cube callbacks feed the score buffer and the collision handler; all scoring and
            // deaths in the session arrive through them.
            trackManager.SetCubesCollidersCallbacks(AccumulateScoreToAdd, OnPlayerCollision);
            // TakeUntilDisable ends the loop when Exit deactivates the GameObject, so each Enter
            // runs exactly one flushing loop instead of stacking another.
            Observable.Interval(TimeSpan.FromSeconds(0.1))
                .TakeUntilDisable(this)
                .Subscribe(_ => { AddAccumulatedScore(); });
            enterInGameStateTime = Time.time;
            elapsedTime = 0;
            CurrentScore = 0;
            scoreTweener = null;
            usedSecondChance = false;
            GameParameters.SetCurrentAsBaseDamagePerSecond();
            SetShotsDestroyerToCameraTopPosition();
            // Applies the stage for a score of zero and sizes the camera for the starting lanes.
            SetStage();
        }

        /// <summary>
        /// Must be called before Enter, since InitState and the score callbacks use the track
        /// manager and stages controller straight away.
        /// </summary>
        public void Initialize(StagesController theStagesController, TrackManager theTrackManager,
            QualityConfigurer theQualityConfigurer, PlayerController thePlayerController,
            LeaderboardsService theLeaderboardsService)
        {
            stagesController = theStagesController;
            trackManager = theTrackManager;
            qualityConfigurer = theQualityConfigurer;
            playerController = thePlayerController;
            leaderboardsService = theLeaderboardsService;
        }

        private void AccumulateScoreToAdd(int score)
        {
            accumulatedScoreToAdd += score;
            SetStage();
        }

        private void AddAccumulatedScore()
        {
            if (accumulatedScoreToAdd <= 0) return;
            CurrentScore += accumulatedScoreToAdd;
            accumulatedScoreToAdd = 0;
            if (scoreTweener == null || !scoreTweener.IsPlaying())
            {
                scoreTweener = ScoreText.transform.DOShakeScale(0.3f, 1f, 10, 90f, true);
            }
            else
            {
                scoreTweener.Rewind(true);
                scoreTweener.Play();
            }

            CheckNewHighScore();
            UpdateLabels();
        }

        private void CheckNewHighScore()
        {
            if (CurrentScore > currentHighScore && !highScoreReached && currentHighScore > 0)
            {
                highScoreReached = true;
                slowMotionController.Start(0.8f, 0.6f, 0.8f);
                animator.SetTrigger("newHighScore");
            }
        }

        public override void Exit(State to)
        {
            gameObject.SetActive(false);
            DataPersistence.Instance.RegisterPlayerDeath(CurrentScore);
            if (ApplicationEnvironment.IsProduction())
            {
                leaderboardsService.SendHighScore(CurrentScore);
            }

            ResumePause();
        }

        public override void Update()
        {
        }

        private void AutoConfigureQuality()
        {
            var quality = DataPersistence.Instance.Settings.GraphicsQuality;
            if (quality != -1) return;
            var configurer = Instantiate(qualityAutoConfigurerPrefab);
            configurer.StartConfiguring(qualityConfigurer);
        }

        private void UpdateLabels()
        {
            ScoreText.text = ScoreUtil.FormatNumber(CurrentScore);
        }

        private float GetTiempoTranscurrido()
        {
            return Time.time - enterInGameStateTime;
        }

        private void SetStage()
        {
            stagesController.SetStage(CurrentScore);
            ExpandCameraOrthogonalSizeToSeeLanes();
        }

        private void ExpandCameraOrthogonalSizeToSeeLanes()
        {
            var lanes = trackManager.CurrentSegmentLanes;
            if (lanes <= lastLanesCount) return;
            var proportion = (float) lanes / lastLanesCount;
            MoveCameraOnGroundExpansion(2, proportion);
            lastLanesCount = lanes;
        }

        private void MoveCameraOnGroundExpansion(float duration, float proportion)
        {
            var cameraMain = Camera.main;
            if (!Camera.main.orthographic)
            {
                var cameraParent = cameraMain.transform.parent;

                cameraParent.DOLocalMove(new Vector3(0.5f, 4f, -7f), duration)
                    .SetRelative();
                return;
            }

            cameraMain.DOOrthoSize(proportion, duration)
                .SetRelative();
            var tween = cameraMain.transform.DOLocalMove(new Vector3(1.7f, 3f, 1f), duration)
                .SetRelative();
            IDisposable disposable = gameObject.UpdateAsObservable()
                .Subscribe(_ => SetShotsDestroyerToCameraTopPosition());
            tween.onComplete += () => { disposable.Dispose(); };
        }

        private void ResetCameraSize()
        {
            var cameraMain = Camera.main;
            if (!Camera.main.orthographic) return;
            var cameraTransform = cameraMain.transform;
            // The ortho size goes back to an absolute 10.3, and the camera to where it stood when
            // the session began, undoing the expansion moves.
            cameraMain.DOOrthoSize(10.3f, 2f);
            cameraTransform.DOLocalMove(cameraStartLocalPosition, 2f);
        }

        private void SetShotsDestroyerToCameraTopPosition()
        {
            var colliderTransform = shotsDestroyerCollider.Value.transform;
            SetTransformToCameraTopPosition(colliderTransform);
        }

        private static void SetTransformToCameraTopPosition(Transform colliderTransform)
        {
            colliderTransform.position = new Vector3(
                colliderTransform.position.x, colliderTransform.position.y,
                CameraUtils.ScreenMiddleTopToWorldGroundPosition().z);
        }

        public override GameState GetName()
        {
            return GameState.Game;
        }

        private void StartPlayingSecondChance()
        {
            ResumePause();
        }

        private void RestoreSavedTime()
        {
            Time.timeScale = 1;
            enterInGameStateTime = Time.time - (elapsedTime * 1.2f);
        }

        private void PauseSpawns()
        {
            SaveElapsedTime();
        }

        private void PrepareForSecondChance()
        {
            usedSecondChance = true;
            CloseMenuSecondChance();
            RevivePlayer();
            trackManager.RestartForSecondChance();
            SetShotsDestroyerToCameraTopPosition();
            var instructions = Instantiate(instructionsPrefab, transform).GetComponent<Instructions>();
            instructions.ExecuteOnTouch(() =>
            {
                Player.Value.StartPlaying();
                StartPlayingSecondChance();
                MMEventManager.TriggerEvent(new MMGameEvent(GameEventTypes.StartPlayingSecondChance.ToString()));
            });
            SoundManager.Instance.ResumeMusic();
            ResumePause();
        }

        private void RevivePlayer()
        {
            Player.SpawnPlayer();
            playerController.Reset();
            InstantiatePlayerRespawnEffect();
            Player.Value.OnPlayerDestroyed = OnPlayerDestroyed;
        }

        private void InstantiatePlayerRespawnEffect()
        {
            if (playerRespawnFX)
            {
                var respawnFxInstance = Instantiate(playerRespawnFX);
                respawnFxInstance.transform.position = Player.Value.transform.position;
            }
            else
            {
                Debug.LogError("Falta el FX de respawn del Player");
            }
        }

        private void StartPlaying()
        {
            trackManager.StartSpawning();
            ResumePause();
        }

        private void SkipSecondChance()
        {
            GameOver();
        }

        private void CloseMenuSecondChance()
        {
            secondChanceMenu.Hide().Subscribe();
        }

        private void ShowSecondChanceMenu()
        {
            Metrics.PresentSecondChance();
            secondChanceMenu.Show(PrepareForSecondChance, SkipSecondChance);
        }

        private void OnPlayerCollision(string obstacleIdentifier)
        {
            Metrics.PlayerDestroyed(obstacleIdentifier);
            Player.Value.DestroyPlayer();
        }

        private void OnPlayerDestroyed()
        {
            PauseSpawns();
            if (SecondChanceAvailable())
                ShowSecondChanceMenu();
            else
                StartCoroutine(DelayedGameOver());
            trackManager.StopMoving();
            SoundManager.Instance.StopMusic();
            slowMotionController.Start(0, 1.2f, 1.2f);
        }

        private void SaveElapsedTime()
        {
            elapsedTime = Time.time - enterInGameStateTime;
        }

        private IEnumerator DelayedGameOver()
        {
            yield return new WaitForSeconds(WaitBeforeGameOver);
            GameOver();
            yield return null;
        }

        private void GameOver()
        {
            Metrics.GameOver(CurrentScore, CalculateGameTimeInSeconds());

            animator.SetTrigger("exit");
            animator.GetBehaviour<ObservableStateMachineTrigger>()
                .OnStateMachineExitAsObservable()
                .Zip(secondChanceMenu.Hide(), (_, __) => Observable.ReturnUnit())
                .First()
                .AsUnitObservable()
                .Subscribe(_ => { ShowInterstitialAndGoToGameOverScreen(); });
        }

        private void ShowInterstitialAndGoToGameOverScreen()
        {
            if (ShouldShowInterstitial())
            {
                AdsManager.Instance.ShowVideo(GoToGameOverScreen);
                Metrics.ShowInterstitial();
            }
            else
            {
                GoToGameOverScreen();
            }
        }

        private int CalculateGameTimeInSeconds()
        {
            return (int) (Time.time - initialTime);
        }

        private static bool ShouldShowInterstitial()
        {
            return !DataPersistence.Instance.Settings.PremiumPurchased &&
                   DataPersistence.Instance.Data.DeathsCount %
                   RemoteSettings.RemoteConfiguration.GamesBetweenInterstitials == 0 &&
                   DataPersistence.Instance.Data.DeathsCount >
                   RemoteSettings.RemoteConfiguration.GamesBetweenInterstitials &&
                   RemoteSettings.RemoteConfiguration.ShowInterstitials;
        }

        private bool SecondChanceAvailable()
        {
            return !usedSecondChance && AdsManager.RewardedVideoDidLoad(RewardedVideoPlacement.SecondChance);
        }

        private void ResumePause()
        {
            slowMotionController.Stop();
            RestoreSavedTime();
        }

        private void GoToGameOverScreen()
        {
            ResetCameraSize();
            Navigator.instance.SwitchState(GameState.GameOver);
        }
    }
}
