/*
 * Main menu shown before a run. Enter wires the buttons, places the "Slide to Start" instructions,
 * resets and spawns the player and pins the stats widget over it. Touching the instructions raises
 * a StartPlaying game event. The menu listens for game events only while enabled and answers that
 * one by switching to the Game state. Exit plays the exit animation and deactivates the screen
 * only after both the animation and the settings widget's hide have finished; Escape quits the
 * application.
 */
using MoreMountains.Tools;
using TMPro;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;
using Translator.Client;
using _TheGame.Scripts.Enums;
using _TheGame.Scripts.GameServices;
using _TheGame.Scripts.Settings;
using _TheGame.Scripts.Sharing;
using _TheGame.Scripts.Sound;
using _TheGame.Scripts.Upgrades;
using _TheGame.Scripts.Utils;

namespace _TheGame.Scripts.StateMachine.States
{
    public class MainMenu : State, MMEventListener<MMGameEvent>
    {
        [SerializeField] private Popup upgradesPopup;
        [SerializeField] private Button upgradesButton;
        [SerializeField] private Button premiumButton;
        [SerializeField] private Button leaderboardButton;
        [SerializeField] private Button shareButton;
        [SerializeField] private GameObject instructionsPrefab;
        [SerializeField] private PlayerVariable player;
        [SerializeField] private AudioClip buttonSound;
        [SerializeField] private GameObject content;
        [SerializeField] private PlayerParameters playerParameters;
        [SerializeField] private Animator animator;
        [SerializeField] private StatsWidget statsWidget;
        [SerializeField] private Transform stats;

        private UpgradesWidget upgradesWidget;
        private LeaderboardsService leaderboardsService;
        private SettingsWidget settingsWidget;
        private AppSharer appSharer;

        /// <summary>
        /// Parent under which the instructions are instantiated.
        /// </summary>
        public Transform ContentTransform => content.transform;

        private void OnDisable()
        {
            this.MMEventStopListening();
        }

        private void OnEnable()
        {
            this.MMEventStartListening();
            // The stats widget is refreshed with the current speed and damage multipliers every
            // time the menu is enabled.
            statsWidget.SetUp(playerParameters.SpeedMultiplier.Value, playerParameters.DamageMultiplier.Value);
        }

        public override void Enter(State from)
        {
            gameObject.SetActive(true);
            InitButtons();
            InitInstructions();
            player.Reset();
            player.SpawnPlayer();
            SetStatsUiOnPlayer();
            SoundManager.Instance.PlayBackgroundMusic("MenuMusic");
        }

        public void Initialize(LeaderboardsService theLeaderboardsService, SettingsWidget theSettingsWidget, AppSharer theAppSharer)
        {
            leaderboardsService = theLeaderboardsService;
            settingsWidget = theSettingsWidget;
            appSharer = theAppSharer;
        }

        private void SetStatsUiOnPlayer()
        {
            // Viewport coordinates run from 0 to 1, so a player at the screen centre gives (0.5,
            // 0.5). Setting both anchors to that point pins the stats rect there.
            Vector2 statsPosition = Camera.main.WorldToViewportPoint(player.Transform.Value.position);
            RectTransform statsRectTrans = stats.gameObject.GetComponent<RectTransform>();
            statsRectTrans.anchorMin = statsPosition;
            statsRectTrans.anchorMax = statsPosition;
            
        }

        private void InitButtons()
        {
            InitLeaderboardButton();
            InitShareButton();
            upgradesButton.onClick.AddListener(ShowUpgradesPopup);
            if (DataPersistence.Instance.Settings.PremiumPurchased)
            {
                premiumButton.gameObject.SetActive(false);
            }
            else
            {
                premiumButton.onClick.AddListener(BuyPremium);
            }
        }

        private void InitShareButton()
        {
            var translator = TranslatorProvider.GetTranslator();
            string shareText = translator.TranslateByPosition("share_app_high_score",
                DataPersistence.Instance.Data.HighScore);
            shareButton.onClick.AddListener(() => { appSharer.ShareUrl(shareText); });
        }

        private void InitLeaderboardButton()
        {
            if (ApplicationEnvironment.IsIos())
            {
                leaderboardsService.WhenAuthenticationStatusChanges
                    .Subscribe(isAuthenticated => { leaderboardButton.gameObject.SetActive(isAuthenticated); });
            }

            leaderboardButton.onClick.AddListener(() => { leaderboardsService.ShowLeaderboards(); });
        }

        private void OnPurchasePremium()
        {
            if (premiumButton != null)
            {
                premiumButton.gameObject.SetActive(false);
            }

            DataPersistence.Instance.PurchasePremium();
        }

        private void OnPurchasePremiumError()
        {
            premiumButton.interactable = true;
        }

        private void InitInstructions()
        {
            var instructions = Instantiate(instructionsPrefab, content.transform).GetComponent<Instructions>();
            instructions.ExecuteOnTouch(() =>
            {
                MMEventManager.TriggerEvent(new MMGameEvent(GameEventTypes.StartPlaying.ToString()));
            });
            instructions.SetLabel("Slide to Start");
        }

        private void BuyPremium()
        {
            premiumButton.interactable = false;
            SoundManager.Instance.PlayEffect(buttonSound);
            Metrics.BuyPremiumFromMainMenu();
            InAppPurchaser.Instance.BuyPremium(OnPurchasePremium, OnPurchasePremiumError);
        }

        private void ShowUpgradesPopup()
        {
            upgradesPopup.Show();
            SoundManager.Instance.PlayEffect(buttonSound);
        }

        public override void Exit(State to)
        {
            animator.SetTrigger("exit");
            animator
                .GetBehaviour<ObservableStateMachineTrigger>()
                .OnStateMachineExitAsObservable()
                .AsUnitObservable()
                .Zip(settingsWidget.Hide(), (_, __) => Observable.ReturnUnit())
                .First()
                .AsUnitObservable()
                .Subscribe(_ => DeactivateScreen());
        }

        private void DeactivateScreen()
        {
            gameObject.SetActive(false);
        }

        public override void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
                Application.Quit();
        }

        public override GameState GetName()
        {
            return GameState.Loadout;
        }

        public virtual void OnMMEvent(MMGameEvent gameEvent)
        {
            switch (GameEventUtil.GameEventByName(gameEvent.EventName))
            {
                case GameEventTypes.StartPlaying:
                    Navigator.instance.SwitchState(GameState.Game);
                    break;
            }
        }
    }
}
