/*
 * Speed power up: ApplyEffect adds a new SpeedIncrease ability to the player's stats manager, and
 * ReverseEffect removes that same instance, which is why it is kept in currentAbility.
 */
using UnityEngine;

namespace _TheGame.Scripts.PowerUps
{
    /**
     * SpeedPowerUp:  Multiplica la velocidad del jugador hasta el final del tiempo.
     */
    public class SpeedShotPowerUp : PowerUp
    {
        private const string NAME = "Speed";
        private bool alreadyActive;

        /// <summary>
        /// Replaced on each ApplyEffect, so ReverseEffect removes the most recent ability.
        /// </summary>
        private SpeedIncrease currentAbility;

        public float speedMultiplier = 1.1f;
        

        protected override void ApplyEffect()
        {
            var player = GetCurrentPlayer();
            currentAbility = new SpeedIncrease(speedMultiplier);
            player.StatsManager.AddAbility(currentAbility);
        }

        protected override void ReverseEffect()
        {
            var player = GetCurrentPlayer();
            
            Debug.Log("Removing speed ability");
            player.StatsManager.RemoveAbility(currentAbility);
        }

        protected override string GetPowerUpName()
        {
            return NAME;
        }

        private class SpeedIncrease : PlayerAbility
        {
            private readonly float multiplier;

            public SpeedIncrease(float multiplier)
            {
                this.multiplier = multiplier;
            }

            /// <summary>
            /// Scales the speed multiplier and flags the power up as active: a multiplier of 1.0
            /// with a speedMultiplier of 1.1 becomes 1.1. The stats are returned after the change.
            /// </summary>
            public PlayerStats Apply(PlayerStats playerStats)
            {
                playerStats.SpeedMultiplierValue *= multiplier;
                playerStats.SpeedPowerUpActive = true;
                return playerStats;
            }
        }
    }
}
