/*
 * Damage power-up that adds a DamageIncrease ability to the current player's stats manager while
 * active, and removes that same instance when reversed.
 */
using _TheGame.Scripts;
using UnityEngine;

namespace _TheGame.Scripts.PowerUps
{
    public class DamagePowerUp : PowerUp {
		
        private const string Name = "DAMAGE";
	
        [SerializeField]
        private int damageMultiplier = 3;
	
        private DamageIncrease currentAbility;
		
        protected override void ApplyEffect()
        {
            var player = GetCurrentPlayer();
            // A new ability is created for each application, and ReverseEffect removes exactly the
            // instance stored here.
            this.currentAbility = new DamageIncrease(this.damageMultiplier);
            player.StatsManager.AddAbility(this.currentAbility);
        }
		
        protected override void ReverseEffect()
        {	
            var player = GetCurrentPlayer();
            player.StatsManager.RemoveAbility(this.currentAbility);
        }


        protected override string GetPowerUpName()
        {
            return Name;
        }
	
        public class DamageIncrease : PlayerAbility
        {
            private readonly float damageMultiplier;

            public DamageIncrease(float damageMultiplier)
            {
                this.damageMultiplier = damageMultiplier;
            }

            public PlayerStats Apply(PlayerStats playerStats)
            {
                // Multiplies onto whatever earlier abilities produced: 5 with a multiplier of 3
                // becomes 15, and two active increases give 5×3×3=45.
                playerStats.DamageMultiplierValue = playerStats.DamageMultiplierValue *damageMultiplier;
                playerStats.DamagePowerUpActive = true;
                return playerStats;
            }
        }
    }
}
