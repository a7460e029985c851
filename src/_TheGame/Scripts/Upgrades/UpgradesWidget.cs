/*
 * Shows the saved accumulated score and runs two upgrade buttons, shot power and shot speed, whose
 * costs come from the persisted levels. OnEnable first seeds the label's score counter with the
 * stored total, so the first refresh counts from that value. It then hands each button three
 * callbacks: apply the upgrade, compute the next cost and read the current level. A successful
 * upgrade writes to DataPersistence, refreshes the label and both buttons, applies the new level
 * to PlayerParameters, sends metrics and then resets the deaths counter.
 */
using System;
using _TheGame.Scripts.Utils;
using TMPro;
using Translator.Client;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

namespace _TheGame.Scripts.Upgrades
{
    public class UpgradesWidget: MonoBehaviour
    {
        [SerializeField] 
        private TextMeshProUGUI accumulatedScoreText;

        [SerializeField]
        private PlayerParameters playerParameters;  
        
        [SerializeField]
        private GameParameters gameParameters;      

        [SerializeField] 
        private UpgradeButtonWidget shotPowerUpgradeButton;

        [SerializeField] 
        private UpgradeButtonWidget shotSpeedUpgradeButton;


        /// <summary>
        /// Scales the estimated damage per second inside GetUpgradeLevelValue.
        /// </summary>
        private const float PowerUpsDamageAdjustment = 1.5f;
        
        /// <summary>
        /// Translation key for the points suffix shown after the score.
        /// </summary>
        private const string PtsId = "points_short";

        private void OnEnable()
        {
            ScoreUtil.InitScore(accumulatedScoreText.gameObject, DataPersistence.Instance.Data.AccumulatedScore);
            
            UpdateAccumulatedScore();

            shotPowerUpgradeButton.SetUp(
                OnUpgradeShotPowerSuccess,
                GetNextShotPowerLevelValue,
                GetCurrentShotPowerLevel);
            
            shotSpeedUpgradeButton.SetUp(
                OnUpgradeShotSpeedSuccess,
                GetNextShotSpeedLevelValue,
                GetCurrentShotSpeedLevel);
        }

        public void UpdateAccumulatedScore()
        {
            var translator = TranslatorProvider.GetTranslator();
            var pts = translator.Translate(PtsId);
            
            // The {0} slot gets the formatted total, followed by the translated suffix. The number
            // animates through the label's ScoreCounter.
            ScoreUtil.UpdateLabelWithCounter(
                accumulatedScoreText,
                DataPersistence.Instance.Data.AccumulatedScore,
                "{0} " + pts);
            
            // Costs are recomputed here because they depend on the levels, which change just
            // before this runs after an upgrade.
            shotPowerUpgradeButton.SetButtonEffects(GetNextShotPowerLevelValue());
            shotSpeedUpgradeButton.SetButtonEffects(GetNextShotSpeedLevelValue());
        }

        private static int GetCurrentShotSpeedLevel()
        {
            return DataPersistence.Instance.Data.ShotSpeedLevel;
        }

        
        /// <summary>
        /// Polls both buttons every frame through their Update streams and pairs the answers frame
        /// by frame with Zip. It emits one Unit the first time at least one upgrade is
        /// unaffordable, then completes. If either button stops updating, for example while
        /// inactive, Zip waits and nothing is emitted.
        /// </summary>
        public IObservable<Unit> CannotUpgradeAtLeastOne()
        {
            var buttonPowerObservable = this.shotPowerUpgradeButton.UpdateAsObservable()
                .Select(_ => this.shotPowerUpgradeButton.CanAffordUpgrade(GetNextShotPowerLevelValue()));

            var buttonSpeedObservable = this.shotSpeedUpgradeButton.UpdateAsObservable()
                .Select(_ => this.shotSpeedUpgradeButton.CanAffordUpgrade(GetNextShotSpeedLevelValue()));

            return buttonPowerObservable.Zip(buttonSpeedObservable, 
                    (canUpgradePower, canUpgradeSpeed) => !canUpgradePower || !canUpgradeSpeed)
                .Where(result => result == true)
                .Do(result =>
                {
                    Debug.Log("CannotUpgradeAtLeastOne:" + result);
                })
                .First()
                .AsUnitObservable();
        }
        
        /// <summary>
        /// True only when both next-level costs are affordable at once.
        /// </summary>
        public bool CanAffordAllUpgrades()
        {
            return shotPowerUpgradeButton.CanAffordUpgrade(GetNextShotPowerLevelValue()) &&
                   shotSpeedUpgradeButton.CanAffordUpgrade(GetNextShotSpeedLevelValue());
        }

        private static int GetCurrentShotPowerLevel()
        {
            return DataPersistence.Instance.Data.ShotPowerLevel;
        }

        private void OnUpgradeShotSpeedSuccess(int nextShotSpeedLevelValue)
        {
            // The level is raised before the refresh so the label and the next costs read it.
            // Metrics are sent before the reset so they carry the deaths since the previous
            // upgrade.
            DataPersistence.Instance.IncreaseSpeedLevel(nextShotSpeedLevelValue);
            UpdateAccumulatedScore();

            UpdatePlayerShotSpeed();
           
            var shotPowerLevel = DataPersistence.Instance.Data.ShotPowerLevel;
            var shotSpeedLevel = DataPersistence.Instance.Data.ShotSpeedLevel;
            var deathsSinceLastUpgrade = DataPersistence.Instance.Data.DeathsSinceLastUpgrade;
            
            Metrics.UpgradeShotSpeedLevel(shotPowerLevel, shotSpeedLevel, deathsSinceLastUpgrade);
            
            DataPersistence.Instance.ResetDeathsSinceLastUpgrade();
        }

        private void OnUpgradeShotPowerSuccess(int nextShotPowerLevelValue)
        {
            // Same sequence as the speed upgrade, with the power level and power metrics call.
            DataPersistence.Instance.IncreasePowerLevel(nextShotPowerLevelValue);
            UpdateAccumulatedScore();

            UpdatePlayerShotPower();

            var shotPowerLevel = DataPersistence.Instance.Data.ShotPowerLevel;
            var shotSpeedLevel = DataPersistence.Instance.Data.ShotSpeedLevel;
            var deathsSinceLastUpgrade = DataPersistence.Instance.Data.DeathsSinceLastUpgrade;
            
            Metrics.UpgradeShotPowerLevel(shotPowerLevel, shotSpeedLevel, deathsSinceLastUpgrade);

            DataPersistence.Instance.ResetDeathsSinceLastUpgrade();
        }

        private void UpdatePlayerShotSpeed()
        {
            playerParameters.SetSpeedMultiplierByLevel(DataPersistence.Instance.Data.ShotSpeedLevel);
        }

        private void UpdatePlayerShotPower()
        {
            playerParameters.SetDamageMultiplierByLevel(DataPersistence.Instance.Data.ShotPowerLevel);
        }

        private int GetNextShotSpeedLevelValue()
        {
            var shotSpeedLevel = DataPersistence.Instance.Data.ShotSpeedLevel;
            var additionalSecondsCoefficient = AdditionalSecondsCoefficientForSpeed(shotSpeedLevel);
            return GetUpgradeLevelValue(shotSpeedLevel, additionalSecondsCoefficient);
        }
        
        private int GetNextShotPowerLevelValue()
        {
            var shotPowerLevel = DataPersistence.Instance.Data.ShotPowerLevel;
            var additionalSecondsCoefficient = AdditionalSecondsCoefficientForPower(shotPowerLevel);
            return GetUpgradeLevelValue(shotPowerLevel, additionalSecondsCoefficient);
        }

        /// <summary>
        /// Cost is 50 + 50 × level plus a term made of the estimated DPS at (level, level) × 1.5 ×
        /// 60 seconds × the level's coefficient. Below level 3 the coefficient is 0, so level 2
        /// costs 50 + 100 = 150.
        /// </summary>
        private int GetUpgradeLevelValue(int level, float additionalSecondsCoefficient)
        {
            //basic value can change
            var basicCost = 50 + level * 50;
            var evaluatedDps = gameParameters.CalculateDamagePerSecond(level, level);
            var additionalSeconds = 60 * additionalSecondsCoefficient;

            var coefficientPowerUp = evaluatedDps * PowerUpsDamageAdjustment;
            // Floored, so a fractional extra cost is dropped, never rounded up.
            var advancedCost = Mathf.FloorToInt(additionalSeconds * coefficientPowerUp);

            return basicCost + advancedCost;
        }

        /// <summary>
        /// Sums 0.1 per whole 3 levels, 0.3 per 5 and 1.0 per 10, then adds 1. Level 10 gives 0.3 +
        /// 0.6 + 1.0 = 1.9, returning 2.9. Level 3 gives 1.1, a jump from 0 at level 2.
        /// </summary>
        private static float AdditionalSecondsCoefficientForSpeed(int shotSpeedLevel)
        {
            if (shotSpeedLevel < 3)
            {
                return 0;
            }
            
            var firstMultiplicator = Mathf.FloorToInt(shotSpeedLevel / 3f);
            var secondMultiplicator = Mathf.FloorToInt(shotSpeedLevel / 5f);
            var thirdMultiplicator = Mathf.FloorToInt(shotSpeedLevel / 10f);

            var firstValue = firstMultiplicator * 0.1f;
            var secondValue = secondMultiplicator * 0.3f;
            var thirdValue = thirdMultiplicator * 1.0f;
            var summ = firstValue + secondValue + thirdValue;

            // shotSpeedLevel / 2 is integer division. Level 30 adds 15 on top of 5.8, returning
            // 21.8, and level 31 also adds 15.
            if (shotSpeedLevel >= 30)
            {
                summ += (shotSpeedLevel / 2);
            }

            return 1 + summ;
        }

        /// <summary>
        /// Same shape as the speed coefficient, with steps of 3, 4 and 10 worth 0.1, 0.2 and 0.8.
        /// Level 12 gives 0.4 + 0.6 + 0.8 = 1.8, returning 2.8. The halved-level bonus starts at
        /// 50.
        /// </summary>
        private static float AdditionalSecondsCoefficientForPower(int shotPowerLevel)
        {
            if (shotPowerLevel < 3)
            {
                return 0;
            }
            
            var firstMultiplicator = Mathf.FloorToInt(shotPowerLevel / 3f);
            var secondMultiplicator = Mathf.FloorToInt(shotPowerLevel / 4f);
            var thirdMultiplicator = Mathf.FloorToInt(shotPowerLevel / 10f);

            var firstValue = firstMultiplicator * 0.1f;
            var secondValue = secondMultiplicator * 0.2f;
            var thirdValue = thirdMultiplicator * 0.8f;
            var summ = firstValue + secondValue + thirdValue;

            if (shotPowerLevel >= 50)
            {
                summ += (shotPowerLevel / 2);
            }

            return 1 + summ;
        }
    }
}
