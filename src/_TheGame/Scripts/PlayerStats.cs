/*
 * Plain data for one computed set of player stats: multipliers, power-up flags and a list of
 * modifier objects of any type.
 */
using System.Collections.Generic;
using System.Linq;

namespace _TheGame.Scripts
{
    public class PlayerStats
    {
        public float DamageMultiplierValue;
        public float SpeedMultiplierValue;

        public PlayerStats(float damageMultiplierValue, float speedMultiplierValue)
        {
            modifiers = new List<object>();
            DamageMultiplierValue = damageMultiplierValue;
            SpeedMultiplierValue = speedMultiplierValue;
            
        }

        public List<object> modifiers { get; }
        public bool SpeedPowerUpActive;
        public bool DamagePowerUpActive;
        public bool TripleShotPowerUpActive;
        
        public List<T> Modifiers<T>(T action)
        {
            // Returns a new list holding only the modifiers that are of type T.
            return modifiers.OfType<T>().ToList();
        }
    }
}
