/*
 * Shows the results screen after a session. Enter builds a fresh upgrades widget, reads the
 * finished Game state's score to raise the new-high-score event and animate the "+score" label,
 * and wires the play-again, rating and share buttons. A double-score button appears once a
 * rewarded video is ready. While every upgrade is affordable, the play-again button's entry waits
 * until the upgrades widget reports one that is not. Play again fades into the "Main" scene and
 * asks for a review afterwards. Initialize must supply the rater and sharer before Enter.
 */
using System;
using MoreMountains.Tools;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using _TheGame.Scripts.AppRating;
using _TheGame.Scripts.Enums;
using _TheGame.Scripts.Sharing;
using _TheGame.Scripts.Sound;
using _TheGame.Scripts.Upgrades;
using _TheGame.Scripts.Utils;


namespace _TheGame.Scripts.StateMachine.States
{
    public class GameOver : State
    {
        [SerializeField] private Button playAgainButton;
        [SerializeField] private Animator playAgainButtonAnimator;

        [SerializeField] private Button appRatingButton;
        [SerializeField] private Button shareButton;
        [SerializeField] private AudioClip buttonSound;
        [SerializeField] private TextMeshProUGUI addedScore;
        [SerializeField] private Transform upgradesContainer;
        [SerializeField] private UpgradesWidget upgradesWidgetPrefab;

        /// <summary>
        /// Created anew under upgradesContainer on every Enter.
        /// </summary>
        private UpgradesWidget upgradesWidget;
        private AppRating.AppRating appRating;
        [SerializeField] private Button duplicateLastScoreButton;

        /// <summary>
        /// Final score of the finished session, used both for the label and as the amount added
        /// again when the score is doubled.
        /// </summary>
        private int lastScore;

        private AppRater appRater;
        private AppSharer appSharer;

        public override void Enter(State from)
        {
            gameObject.SetActive(true);
            upgradesWidget = Instantiate(upgradesWidgetPrefab, upgradesContainer);
            appRating = new AppRating.AppRating();
            InitDuplicateScoreButton();
            InitFromPreviousState(from);
            playAgainButton.onClick.AddListener(RestartGame);
            appRatingButton.onClick.AddListener(RateApp);
            InitShareButton();
            AnimatePlayAgainButtonOrUpgradeMessage();
        }

        public void Initialize(AppRater theAppRater, AppSharer theAppSharer)
        {
            appRater = theAppRater;
            appSharer = theAppSharer;
        }

        private void AnimatePlayAgainButtonOrUpgradeMessage()
        {
            string enterTrigger;
            if (upgradesWidget.CanAffordAllUpgrades())
            {
                enterTrigger = "forceUpgradeEnter";
                upgradesWidget.CannotUpgradeAtLeastOne()
                    .Subscribe(_ =>
                    {
                        playAgainButtonAnimator.SetTrigger("playAgainButtonEnter");
                    })
                    .AddTo(this);
            }
            else
            {
                enterTrigger = "playAgainButtonEnter";
            }


            playAgainButtonAnimator.SetTrigger(enterTrigger);
        }

        private void RateApp()
        {
            appRating.Rate();
            SoundManager.Instance.PlayEffect(buttonSound);
        }

        private void InitDuplicateScoreButton()
        {
            HideDuplicateLastScoreButton();
            AdsManager.Instance.DoWhenRewardedVideoIsReady(RewardedVideoPlacement.DoubleScore, () =>
            {
                duplicateLastScoreButton.gameObject.SetActive(true);
                duplicateLastScoreButton.onClick.AddListener(WatchVideoToDuplicateScore);
                Metrics.PresentDoubleScore();
            });
        }

        private void InitShareButton()
        {
            var translator = Translator.Client.TranslatorProvider.GetTranslator();
            string shareText = translator.TranslateByPosition("share_app_high_score",
                DataPersistence.Instance.Data.HighScore);
            shareButton.onClick.AddListener(() => { appSharer.ShareUrl(shareText); });
        }

        private void WatchVideoToDuplicateScore()
        {
            Metrics.UseDoubleScore();
            AdsManager.Instance.ShowRewardedVideo(DuplicateCurrentScore, () => { }, RewardedVideoPlacement.DoubleScore);
        }

        private void DuplicateCurrentScore()
        {
            UpdateAddedScoreText(lastScore * 2);
            DataPersistence.Instance.AccumulateScore(lastScore);
            upgradesWidget.UpdateAccumulatedScore();
            HideDuplicateLastScoreButton();
            Metrics.ShowedAdToDuplicateScore();
        }

        private void HideDuplicateLastScoreButton()
        {
            duplicateLastScoreButton.gameObject.SetActive(false);
        }

        private void RestartGame()
        {
            Metrics.PlayAgain();
            Initiate.Fade("Main", new Color(0, 0, 0), 6,
                () => { appRater.AskForReview(); });
            SoundManager.Instance.PlayEffect(buttonSound);
        }

        private void InitFromPreviousState(State from)
        {
            if (from.GetName().Equals(GameState.Game))
            {
                var gameState = (Game) from;
                ManageScores(gameState);
            }
            else
            {
                Debug.Log("Loaded GameOver State from invalid state: " + from.GetName());
            }
        }

        private void ManageScores(Game gameState)
        {
            lastScore = gameState.CurrentScore;
            // Example: 400 stored before the session and a run of 520 now stored as 520; 520
            // equals the stored score and exceeds 400, so the event fires.
            var highScore = DataPersistence.Instance.Data.HighScore;
            // Equality means this run holds the stored high score (death registration has already
            // written it); only a score above the one stored before the session is a new record.
            if (lastScore == highScore && lastScore > gameState.HighScoreBeforeSession)
            {
                MMEventManager.TriggerEvent(new MMGameEvent(GameEventTypes.NewHighScore.ToString()));
            }

            UpdateAddedScoreText(lastScore);
        }

        private void UpdateAddedScoreText(int addedScore)
        {
            ScoreUtil.GetOrCreateScoreCounter(this.addedScore.gameObject).duration = 2;
            ScoreUtil.UpdateLabelWithCounter(this.addedScore, addedScore, "+{0}");
        }

        public override void Exit(State to)
        {
            gameObject.SetActive(false);
        }

        public override void Update()
        {
        }

        public override GameState GetName()
        {
            return GameState.GameOver;
        }
    }
}
