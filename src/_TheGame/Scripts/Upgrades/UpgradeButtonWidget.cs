/*
 * Drives one upgrade button. SetUp supplies three callbacks (one performs an upgrade, one prices
 * the next level, one reads the current level) and then fills the level and price labels. A click
 * prices the upgrade again and compares it with the accumulated score. If the score is short, it
 * plays the failure sound; otherwise it calls the upgrade callback, refreshes the labels with the
 * new price and notifies OnUpgrade subscribers. SetButtonEffects is called from outside to toggle
 * the ready effect, the animator state and interactability.
 */
using System;
using TMPro;
using Translator.Client;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using _TheGame.Scripts.FX;
using _TheGame.Scripts.Sound;
using _TheGame.Scripts.Utils;

namespace _TheGame.Scripts.Upgrades
{
    public class UpgradeButtonWidget : MonoBehaviour
    {
        [SerializeField] private AudioClip upgradeSuccessfulSound;
        [SerializeField] private AudioClip notEnoughToUpgradeSound;
        [SerializeField] private Button upgradeButton;
        [SerializeField] private TextMeshProUGUI levelText;
        [SerializeField] private TextMeshProUGUI upgradeValueText;
        [SerializeField] private SimpleVfx readyToUpgradeEffect;
        [SerializeField] private Animator animator;

        private const string LvlId = "level_short";

        private Action<int> onUpgrade = _ => { };
        private Func<int> calculateNextLevelValue = () => 0;
        /// <summary>
        /// Set only by SetUp, which must therefore run before a click, since label updates invoke
        /// it; the other callbacks have no-op defaults.
        /// </summary>
        private Func<int> getCurrentLevel;

        private readonly Subject<Unit> onUpgradeSubject = new Subject<Unit>();

        private void Awake()
        {
            upgradeButton.onClick.AddListener(Upgrade);
        }

        public void SetUp(Action<int> upgradeCallback, Func<int> calculateNextLevelValueFunction, 
            Func<int> getCurrentLevelFunction)
        {
            onUpgrade = upgradeCallback;
            calculateNextLevelValue = calculateNextLevelValueFunction;
            getCurrentLevel = getCurrentLevelFunction;
            
            var nextLevelValue = calculateNextLevelValue.Invoke();
            UpdateAspect(nextLevelValue);
            ScoreUtil.InitScore(upgradeValueText.gameObject, nextLevelValue);
        }

        public void SetButtonEffects(int nextLevelValue)
        {
            if (CanAffordUpgrade(nextLevelValue))
            {
                readyToUpgradeEffect.Show();
                // Resetting the opposite trigger keeps an earlier, unconsumed trigger from firing
                // after this one.
                animator.ResetTrigger("upgradeUnavailable");
                animator.SetTrigger("upgradeAvailable");
                upgradeButton.interactable = true;
            }
            else
            {
                readyToUpgradeEffect.Hide();
                animator.ResetTrigger("upgradeAvailable");
                animator.SetTrigger("upgradeUnavailable");
                upgradeButton.interactable = false;
            }
        }

        private void UpdateUpgradeValue(int nextLevelValue)
        {
            ScoreUtil.UpdateLabelWithShortFormatCounter(upgradeValueText, nextLevelValue, "{0}");
        }

        private void UpdateLevelLabel()
        {
            var translator = TranslatorProvider.GetTranslator();
            var lvlText = translator.Translate(LvlId);
            levelText.text = $"{lvlText} {getCurrentLevel.Invoke()}";
        }

        public IObservable<Unit> OnUpgrade() => onUpgradeSubject;

        private void Upgrade()
        {
            // The price is recalculated at click time instead of reusing the last displayed value.
            var nextLevelValue = calculateNextLevelValue.Invoke();
            if (!CanAffordUpgrade(nextLevelValue))
            {
                SoundManager.Instance.PlayEffect(notEnoughToUpgradeSound);
                return;
            }
            
            onUpgrade(nextLevelValue);
            
            SoundManager.Instance.PlayEffect(upgradeSuccessfulSound);
            // Priced again after the callback, so the labels reflect whatever the callback
            // changed.
            UpdateAspect(calculateNextLevelValue.Invoke());
            onUpgradeSubject.OnNext(Unit.Default);
        }

        private void UpdateAspect(int nextLevelValue)
        {
            UpdateLevelLabel();
            UpdateUpgradeValue(nextLevelValue);
        }

        public bool CanAffordUpgrade(int nextLevelValue)
        {
            // A score exactly equal to the price is enough.
            return DataPersistence.Instance.Data.AccumulatedScore >= nextLevelValue;
        }
    }
}
