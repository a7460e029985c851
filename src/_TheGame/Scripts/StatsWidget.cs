/*
 * Shows the player's shooting speed and power as text. It follows the player's reactive
 * multipliers from Awake on, and SetUp can also write both values directly. Numbers are shown with
 * up to two decimals, so 1.256 shows as "1.26" and 2 shows as "2".
 */
using TMPro;
using UniRx;
using UnityEngine;

namespace _TheGame.Scripts
{
    public class StatsWidget : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI shootingSpeedText;
        [SerializeField] private TextMeshProUGUI shootingPowerText;
        [SerializeField] private PlayerParameters playerParameters;
        
        private void Awake()
        {
            // These subscriptions are made once and are never stored or disposed here.
            playerParameters.SpeedMultiplier.Subscribe(SetSpeedText);
            playerParameters.DamageMultiplier.Subscribe(SetPowerText);
        }

        public void SetUp(float shootingSpeed, float shootingPower)
        {
            SetSpeedText(shootingSpeed);
            SetPowerText(shootingPower);
        }

        private void SetSpeedText(float shootingSpeed)
        {
            shootingSpeedText.text = $"{shootingSpeed:0.##}";
        }

        private void SetPowerText(float shootingPower)
        {
            shootingPowerText.text = $"{shootingPower:0.##}";
        }
    }
}
