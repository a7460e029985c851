/*
 * Holds player tuning as an asset: references to the player variable, the scroll speed and the
 * destruction effect, plus reactive damage and speed multipliers derived from upgrade levels.
 */
using _TheGame.Scripts.FX;
using UniRx;
using UnityEngine;

namespace _TheGame.Scripts
{
    [CreateAssetMenu(menuName = "VariableSO/Parameters/Player")]
    public class PlayerParameters : ScriptableObject
    {
        public PlayerVariable Player;
        public FloatVariable ScrollVelocity;
        
        public ParticlesFx PlayerDestroyedFxPrefab;


        public ReactiveProperty<float> DamageMultiplier = new ReactiveProperty<float>();
        public ReactiveProperty<float> SpeedMultiplier = new ReactiveProperty<float>();

        public void SetDamageMultiplierByLevel(int shootingPowerLevel)
        {
            int newDamageMultiplier = GetDamageMultiplierForLevel(shootingPowerLevel);
            DamageMultiplier.Value = newDamageMultiplier;
        }

      

        public void SetSpeedMultiplierByLevel(int shootingSpeedLevel)
        {
            float newSpeedMultiplier = GetSpeedMultiplierForLevel(shootingSpeedLevel);
            SpeedMultiplier.Value = newSpeedMultiplier;

        }
        
        public static float GetSpeedMultiplierForLevel(int shootingSpeedLevel)
        {
            // Each level adds 10%: level 0 gives 1.0 and level 5 gives 1.5.
            return 1f + shootingSpeedLevel * 0.1f;
        }

        public static int GetDamageMultiplierForLevel(int shootingPowerLevel)
        {
            // Adds two per level, plus two for every third level through integer division: level 2
            // gives 1+4+0=5, and level 3 gives 1+6+2=9.
            return 1+ shootingPowerLevel*2+ ( shootingPowerLevel/3)*2;
        }
    }
}
