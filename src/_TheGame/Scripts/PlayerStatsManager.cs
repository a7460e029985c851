/*
 * Builds the player's current stats by folding each added ability over fresh base stats, and
 * caches the result until abilities are added, removed or reset.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace _TheGame.Scripts
{
    public class PlayerStatsManager
    {
        private readonly List<PlayerAbility> abilityModifiers = new List<PlayerAbility>();
        private PlayerStats currentStats;
        private readonly Func<PlayerStats> BaseStats;

        public PlayerStatsManager(Func<PlayerStats> baseStats)
        {
            BaseStats = baseStats;
        }

        public void ResetAbilities()
        {
            currentStats = null;
            abilityModifiers.Clear();
        }

        public PlayerStats CurrentStats()
        {
            if (currentStats != null) return currentStats;
            // Abilities apply in the order they were added, each one receiving the previous
            // result; for example, base damage 5 with one DamageIncrease of 3 gives 15.
            currentStats = abilityModifiers.Aggregate(
                BaseStats(),
                (PlayerStats stats, PlayerAbility abilityModifier) => abilityModifier.Apply(stats));
            return currentStats;
        }

        public void RemoveAbility(PlayerAbility playerAbility)
        {
            currentStats = null;

            // Removes only the first matching entry, so an ability added twice stays applied once.
            abilityModifiers.Remove(playerAbility);
        }

        public void AddAbility(PlayerAbility playerAbility)
        {
            currentStats = null;

            abilityModifiers.Add(playerAbility);
        }
    }
}
