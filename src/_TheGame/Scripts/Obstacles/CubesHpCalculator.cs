/*
 * Turns a per-cell easing table into random hit points for a grid of cubes, and gives one randomly
 * chosen safe lane lower multipliers than the others. The constructor picks that lane and fixes
 * the overall MinHp and MaxHp from the table's smallest and largest positive easings.
 * CalculateCubeHp then rolls each cell's hit points between its lane's minimum and maximum, both
 * scaled by that cell's easing.
 */
using System;
using UnityEngine;

namespace _TheGame.Scripts.Obstacles {
    public class CubesHpCalculator {
        private readonly int safePathMaxHp;
        private readonly double safeLaneMinHpMultiplier;
        private readonly double safeLaneMaxHpMultiplier;
        private readonly double normalLaneMinHpMultiplier;
        private readonly double normalLaneMaxHpMultiplier;
        private readonly CubesHpEasings cubesEasings;
        private readonly int currentSafeLane;

        public readonly int MinHp;
        public readonly int MaxHp;

        public CubesHpCalculator(
            int safePathMaxHp, CubesHpEasings cubesEasings, double safeLaneMinHpMultiplier, double safeLaneMaxHpMultiplier,
            double normalLaneMinHpMultiplier, double normalLaneMaxHpMultiplier) {

            this.safePathMaxHp = safePathMaxHp;
            this.cubesEasings = cubesEasings;
            this.safeLaneMinHpMultiplier = safeLaneMinHpMultiplier;
            this.safeLaneMaxHpMultiplier = safeLaneMaxHpMultiplier;
            this.normalLaneMinHpMultiplier = normalLaneMinHpMultiplier;
            this.normalLaneMaxHpMultiplier = normalLaneMaxHpMultiplier;

            var minimumAndMaximum = cubesEasings.GetMinimumAndMaximum();
            var minimum = minimumAndMaximum.Item1;
            var maximum = minimumAndMaximum.Item2;
            // The int overload of Random.Range excludes its upper bound, so the safe lane is drawn
            // from 0 to LanesCount - 2.
            currentSafeLane = UnityEngine.Random.Range(0, cubesEasings.LanesCount - 1);
            MinHp = SafeLaneMinHp(minimum);
            MaxHp = NormalLaneMaxHp(maximum);
        }

        public int CalculateCubeHp(int lane, int row) {
            var minHp = CalculateMinHp(lane, row);
            var maxHp = CalculateMaxHp(lane, row);
            // The upper bound is exclusive: with min 20 and max 30 the roll is 20 to 29, and equal
            // bounds return that value; the result is then floored at 1.
            var hp = UnityEngine.Random.Range(minHp, maxHp);
            return Math.Max(1, hp);
        }

        private int CalculateMinHp(int lane, int row) {
            var easingHpValue = cubesEasings.Rows[row].Lanes[lane];
            return currentSafeLane == lane ? SafeLaneMinHp(easingHpValue) : NormalLaneMinHp(easingHpValue);
        }

        private int CalculateMaxHp(int lane, int row) {
            var easingHpValue = cubesEasings.Rows[row].Lanes[lane];
            return currentSafeLane == lane ? SafeLaneMaxHp(easingHpValue) : NormalLaneMaxHp(easingHpValue);
        }

        /// <summary>
        /// Each formula is budget times multiplier times easing, truncated: 100 * 0.4 * 0.5 gives
        /// 20 for a safe lane minimum.
        /// </summary>
        private int NormalLaneMaxHp(float hpEasing) => (int) (safePathMaxHp * normalLaneMaxHpMultiplier * hpEasing);
        private int NormalLaneMinHp(float hpEasing) => (int) (safePathMaxHp * normalLaneMinHpMultiplier * hpEasing);
        private int SafeLaneMaxHp(float hpEasing) => (int) (safePathMaxHp * safeLaneMaxHpMultiplier * hpEasing);
        private int SafeLaneMinHp(float hpEasing) => (int) (safePathMaxHp * safeLaneMinHpMultiplier * hpEasing);
    }
}
