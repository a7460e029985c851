/*
 * Extends the full rows spawner so that cubes outside the safe lane can, by chance, be turned into
 * underground cubes after the base class has placed and initialized them.
 */
using System;
using _TheGame.Scripts.Tracks;
using UnityEngine;

namespace _TheGame.Scripts.Obstacles {
    [CreateAssetMenu(fileName = "FullRowsSpawnerWithUndergroundCubes",
        menuName = "Track/Full Rows Spawner With Underground Cubes", order = 2)]
    public class FullRowsSpawnerWithUndergroundCubes : FullRowsSpawner, ObstacleSpawner {
        [SerializeField] private float triggerDistance = 4f;
        [SerializeField] private float chance = 0.3f;

        /// <summary>
        /// Overrides the base, so the base Spawn reaches it for every cube.
        /// </summary>
        protected override TargetCube InstantiateTargetCube(int lane, int row, int minHp, int maxHp, int cubeHp,
            Action<int> hitTarget, Action<string> onPlayerCollision) {

            var targetCube = base.InstantiateTargetCube(lane, row, minHp, maxHp, cubeHp, hitTarget,
                onPlayerCollision);

            if (ShouldSetAsUnderground(lane)) {
                targetCube.SetAsUndergroundCube();
            }

            return targetCube;
        }

        /// <summary>
        /// The safe lane is read after the base Spawn has set it; with chance 0.3, roughly three in
        /// ten of the other cubes go underground.
        /// </summary>
        private bool ShouldSetAsUnderground(int lane) =>
            lane != currentSafeLane && UnityEngine.Random.Range(0, 1f) < chance;
    }
}
