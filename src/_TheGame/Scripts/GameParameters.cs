/*
 * An asset holding shared gameplay settings. It computes damage per second as the speed
 * multiplier, scaled by the base fire rate, times the damage multiplier. It can store the current
 * player's value as a baseline, which PlayerDidUpgrade compares with the level 0/0 value.
 */
using System;
using UnityEngine;

namespace _TheGame.Scripts
{
    [Serializable, CreateAssetMenu()]
    public class GameParameters : ScriptableObject
    {
        public PlayerParameters PlayerParameters;
        public IntegerVariable CurrentStage;

        public Func<float> ElapsedTime { get; set; }

        public FloatVariable BaseFireRate;
        [SerializeField] private FloatVariable MaxSafeTime;

        public FloatVariable BaseDamagePerSecond;

        public float SafeTime()
        {
            return MaxSafeTime.Value;
        }

        public void SetCurrentAsBaseDamagePerSecond()
        {
            BaseDamagePerSecond.Value = CalculateCurrentDamagePerSecond();
        }

        private float CalculateCurrentDamagePerSecond()
        {
            // With no player, the result is 0, so SetCurrentAsBaseDamagePerSecond stores a
            // baseline of 0.
            if (PlayerParameters.Player.Value == null) {
                return 0f;
            }

            PlayerStats stats = PlayerParameters.Player.Value?.StatsManager.CurrentStats();         
            float damageMultiplier = stats.DamageMultiplierValue;
            float speedMultiplier = stats.SpeedMultiplierValue * BaseFireRate.Value;

            // Example: speed multiplier 1.5 times fire rate 2 gives 3; with damage multiplier 3,
            // the result is 3 × 3 = 9.
            float damagePerSecond = speedMultiplier * damageMultiplier;

            return damagePerSecond;
        }

        public float CalculateDamagePerSecond(int powerLevel, int speedLevel)
        {
            var damageMultiplier = PlayerParameters.GetDamageMultiplierForLevel(powerLevel);
            var speedMultiplier = PlayerParameters.GetSpeedMultiplierForLevel(speedLevel) * BaseFireRate.Value;
            var damagePerSecond = speedMultiplier * damageMultiplier;

            return damagePerSecond;
        }

        public bool PlayerDidUpgrade()
        {
            // The comparison is strict, so a baseline equal to the level 0/0 value counts as no
            // upgrade.
            return BaseDamagePerSecond.Value > CalculateDamagePerSecond(0,0);
        }
    }
}
