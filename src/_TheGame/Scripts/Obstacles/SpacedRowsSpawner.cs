/*
 * Spawns cubes in a checkerboard over a grid of lanes and rows on a track segment, renting them
 * from TargetCubesPool. One random safe lane gets lower hit points than the others. Each cube's
 * hit points are rolled from its lane's range, and all cubes are initialized with the same span,
 * from the safe minimum to the normal maximum.
 */
using System;
using System.Collections.Generic;
using _TheGame.Scripts.Tracks;
using UnityEngine;

namespace _TheGame.Scripts.Obstacles {
    [CreateAssetMenu(fileName = "SpacedRowsSpawner", menuName = "Track/Spaced Rows Spawner", order = 2)]
    public class SpacedRowsSpawner : ScriptableObject, ObstacleSpawner {
        [SerializeField] private int lanesCount = 5;
        [SerializeField] private int rowsCount = 2;
        [SerializeField] private double safeLaneMinHpMultiplier = 0.4;
        [SerializeField] private double safeLaneMaxHpMultiplier = 0.6;
        [SerializeField] private double normalLaneMinHpMultiplier = 0.8;
        [SerializeField] private double normalLaneMaxHpMultiplier = 1.2;

        private SegmentPositionCalculator segmentPositionCalculator;

        public GameObjectPool<TargetCube> TargetCubesPool { private get; set; }

        public IEnumerable<TargetCube> Spawn(TrackSegment theSegment, int safePathMaxHp,
            Action<int> hitTarget, Action<string> onPlayerCollision) {

            // Each lane holds cubes in about half of the rows, so the budget is divided by
            // rowsCount / 2: two rows give a factor of 1 and four rows 0.5.
            float relativeRowHeight = 1f / (rowsCount / 2f);
            // The int overload excludes its upper bound, so only lanes 0 to lanesCount - 2 can be
            // safe.
            var safeLane = UnityEngine.Random.Range(0, lanesCount - 1);
            // With safePathMaxHp 100 and two rows this gives safe 40 to 60 and normal 80 to 120,
            // with minima at least 1 and maxima at least 3.
            var safeLaneMinHp = Mathf.Max(1, (int) (safePathMaxHp * safeLaneMinHpMultiplier * relativeRowHeight));
            var safeLaneMaxHp = Mathf.Max(3, (int) (safePathMaxHp * safeLaneMaxHpMultiplier * relativeRowHeight));
            var normalLaneMinHp = Mathf.Max(1, (int) (safePathMaxHp * normalLaneMinHpMultiplier * relativeRowHeight));
            var normalLaneMaxHp = Mathf.Max(3, (int) (safePathMaxHp * normalLaneMaxHpMultiplier * relativeRowHeight));

            segmentPositionCalculator = new SegmentPositionCalculator(theSegment);
            List<TargetCube> targetCubes = new List<TargetCube>();
            for (int lane = 0; lane < lanesCount; lane++) {
                for (int row = 0; row < rowsCount; row++) {
                    if (!ShouldSpawnCubeInPosition(row, lane))
                        continue;

                    var isSafeLane = safeLane == lane;
                    var cubeHp = CalculateCubeHp(isSafeLane, safeLaneMinHp, normalLaneMinHp,
                        safeLaneMaxHp, normalLaneMaxHp);
                    var instantiatedTargetCube = InstantiateTargetCube(lane, row, safeLaneMinHp,
                        normalLaneMaxHp, cubeHp, hitTarget, onPlayerCollision);

                    targetCubes.Add(instantiatedTargetCube);
                }
            }

            return targetCubes;
        }

        /// <summary>
        /// Keeps the cells whose lane and row indices add up to an even number: lane 0 gets the
        /// even rows and lane 1 the odd rows.
        /// </summary>
        private static bool ShouldSpawnCubeInPosition(int currentRowIndex, int currentLaneIndex) =>
            (currentRowIndex + currentLaneIndex) % 2 == 0;

        private static int CalculateCubeHp(
            bool isSafeLane, int safeLaneMinHp, int normalLaneMinHp, int safeLaneMaxHp, int normalLaneMaxHp) {

            int hpMin = isSafeLane ? safeLaneMinHp : normalLaneMinHp;
            int hpMax = isSafeLane ? safeLaneMaxHp : normalLaneMaxHp;
            // The upper bound is exclusive, so a normal cube with a range of 80 to 120 gets 80 to
            // 119.
            int cubeHp = UnityEngine.Random.Range(hpMin, hpMax);
            return cubeHp;
        }

        private TargetCube InstantiateTargetCube(int lane, int row, int minHp, int maxHp, int cubeHp,
            Action<int> hitTarget, Action<string> onPlayerCollision) {

            var targetCube = TargetCubesPool.Rent();

            targetCube.transform.position =
                segmentPositionCalculator.FromLaneAndRow(lane, row, rowsCount);
            targetCube.Init(minHp, maxHp, cubeHp, name, hitTarget, onPlayerCollision);

            return targetCube;
        }
    }
}
