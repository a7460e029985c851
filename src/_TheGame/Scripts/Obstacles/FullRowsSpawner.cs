/*
 * Spawns a cube in every lane and row of a track segment, renting each from TargetCubesPool, which
 * must be set before Spawn. Each call picks one safe lane and derives safe and normal hit point
 * ranges from the segment's budget split across rows. It rolls each cube inside its lane's range
 * and places it through a SegmentPositionCalculator built for that segment. Subclasses can change
 * each cube through the virtual InstantiateTargetCube.
 */
using System;
using System.Collections.Generic;
using _TheGame.Scripts.Tracks;
using UnityEngine;

namespace _TheGame.Scripts.Obstacles {
    [CreateAssetMenu(fileName = "FullRowsSpawner", menuName = "Track/Full Rows Spawner", order = 2)]
    public class FullRowsSpawner : ScriptableObject, ObstacleSpawner {
        [SerializeField] private int lanesCount = 4;
        [SerializeField] private int rowsCount = 1;
        [SerializeField] private double safeLaneMinHpMultiplier = 0.4;
        [SerializeField] private double safeLaneMaxHpMultiplier = 0.6;
        [SerializeField] private double normalLaneMinHpMultiplier = 0.8;
        [SerializeField] private double normalLaneMaxHpMultiplier = 1.2;

        private SegmentPositionCalculator segmentPositionCalculator;

        public GameObjectPool<TargetCube> TargetCubesPool { private get; set; }
        /// <summary>
        /// Overwritten on each Spawn; it is exposed so subclasses can treat the safe lane
        /// differently while cubes are being spawned.
        /// </summary>
        public int currentSafeLane { get; private set; }

        public IEnumerable<TargetCube> Spawn(TrackSegment segment, int safePathMaxHp, Action<int> hitTarget,
            Action<string> onPlayerCollision) {

            // The budget is shared among rows: with safePathMaxHp 100 and two rows, safe lanes get
            // 20 to 30 and normal lanes 40 to 60; maxima are raised to at least 3 and minima to at
            // least 1.
            float relativeRowHeight = 1f / rowsCount;
            var safeLaneMinHp = Mathf.Max(1, (int) (safePathMaxHp * safeLaneMinHpMultiplier * relativeRowHeight));
            var safeLaneMaxHp = Mathf.Max(3, (int) (safePathMaxHp * safeLaneMaxHpMultiplier * relativeRowHeight));
            var normalLaneMinHp = Mathf.Max(1, (int) (safePathMaxHp * normalLaneMinHpMultiplier * relativeRowHeight));
            var normalLaneMaxHp = Mathf.Max(3, (int) (safePathMaxHp * normalLaneMaxHpMultiplier * relativeRowHeight));

            currentSafeLane = UnityEngine.Random.Range(0, lanesCount - 1);
            segmentPositionCalculator = new SegmentPositionCalculator(segment);
            List<TargetCube> targetCubes = new List<TargetCube>();
            for (var lane = 0; lane < lanesCount; lane++) {
                for (var row = 0; row < rowsCount; row++) {
                    var isSafeLane = currentSafeLane == lane;
                    var cubeHp = CalculateCubeHp(isSafeLane, safeLaneMinHp, normalLaneMinHp,
                        safeLaneMaxHp, normalLaneMaxHp);

                    var targetCube = InstantiateTargetCube(lane, row, safeLaneMinHp, normalLaneMaxHp,
                        cubeHp, hitTarget, onPlayerCollision);

                    targetCubes.Add(targetCube);
                }
            }

            return targetCubes;
        }

        private static int CalculateCubeHp(
            bool isSafeLane, int safeLaneMinHp, int normalLaneMinHp, int safeLaneMaxHp, int normalLaneMaxHp) {

            int hpMin = isSafeLane ? safeLaneMinHp : normalLaneMinHp;
            int hpMax = isSafeLane ? safeLaneMaxHp : normalLaneMaxHp;
            // The upper bound is exclusive, so a safe cube with a range of 20 to 30 gets 20 to 29.
            int cubeHp = UnityEngine.Random.Range(hpMin, hpMax);
            return cubeHp;
        }

        protected virtual TargetCube InstantiateTargetCube(int lane, int row, int minHp, int maxHp, int cubeHp,
            Action<int> hitTarget, Action<string> onPlayerCollision) {

            var targetCube = TargetCubesPool.Rent();

            targetCube.transform.position = segmentPositionCalculator.FromLaneAndRow(
                lane, row, rowsCount
            );

            // Every cube receives the same span, from the safe minimum to the normal maximum, plus
            // the asset name.
            targetCube.Init(minHp, maxHp, cubeHp, name, hitTarget, onPlayerCollision);

            return targetCube;
        }
    }
}
