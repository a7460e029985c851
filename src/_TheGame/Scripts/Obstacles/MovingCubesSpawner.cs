/*
 * Spawns cubes from designer tables: CubesPositions says which cells hold a cube, CubesMovements
 * how far each one slides in lanes, and CubesHpEasings scales its hit points through a
 * CubesHpCalculator. Each Spawn may mirror the whole layout and builds a fresh position and hit
 * point calculator. All moving cubes of one spawn share a single animation start time, so they
 * move in step.
 */
using System;
using System.Collections.Generic;
using _TheGame.Scripts.Tracks;
using UnityEngine;

namespace _TheGame.Scripts.Obstacles {
    [CreateAssetMenu(fileName = "MovingCubesSpawner", menuName = "Track/Moving Cubes Spawner", order = 1)]
    public class MovingCubesSpawner : ScriptableObject, ObstacleSpawner {
        [SerializeField] private CubesPositions cubesPositions;
        [SerializeField] private CubesMovements cubesMovements;
        [SerializeField] private CubesHpEasings cubesHpEasings;
        [SerializeField] private float animationSeconds = 1;

        [SerializeField] private double safeLaneMinHpMultiplier = 0.4;
        [SerializeField] private double safeLaneMaxHpMultiplier = 0.6;
        [SerializeField] private double normalLaneMinHpMultiplier = 0.8;
        [SerializeField] private double normalLaneMaxHpMultiplier = 1.2;

        private float animationStartTime;
        private float laneWidth;
        private SegmentPositionCalculator segmentPositionCalculator;
        private CubesHpCalculator cubesHpCalculator;

        public GameObjectPool<TargetCube> TargetCubesPool { private get; set; }

        public IEnumerable<TargetCube> Spawn(TrackSegment segment, int safePathMaxHp, Action<int> hitTarget,
            Action<string> onPlayerCollision) {

            // Mirroring flips lane positions, but hit points are still computed from table
            // indices, so the hit point layout and the safe lane flip along with them.
            bool mirrorsLanes = UnityEngine.Random.value > 0.5f;
            segmentPositionCalculator = new SegmentPositionCalculator(segment, mirrorsLanes);
            cubesHpCalculator = new CubesHpCalculator(
                safePathMaxHp, cubesHpEasings,
                safeLaneMinHpMultiplier, safeLaneMaxHpMultiplier,
                normalLaneMinHpMultiplier, normalLaneMaxHpMultiplier);

            List<TargetCube> targetCubes = new List<TargetCube>();
            // Drawn once per spawn, in 0 to animationSeconds, and shared by every moving cube.
            animationStartTime = UnityEngine.Random.Range(0, animationSeconds);

            for (int currentLaneIndex = 0; currentLaneIndex < cubesPositions.LanesCount; currentLaneIndex++) {
                int rowsCount = cubesPositions.RowsCount;
                for (int currentRowIndex = 0; currentRowIndex < rowsCount; currentRowIndex++) {
                    // Cells with zero or negative values get no cube; a positive value spawns
                    // exactly one cube, whatever its size.
                    if (cubesPositions.Rows[currentRowIndex].Lanes[currentLaneIndex] <= 0)
                        continue;

                    float cubeMovement = CalculateCubeMovement(
                        currentRowIndex, currentLaneIndex, mirrorsLanes);

                    var targetCube = SetupTargetCube(currentLaneIndex, currentRowIndex, cubeMovement,
                        hitTarget, onPlayerCollision);

                    targetCubes.Add(targetCube);
                }
            }

            return targetCubes;
        }

        private float CalculateCubeMovement(int currentRowIndex, int currentLaneIndex, bool mirrorsLanes) {
            // Mirrored lanes run right to left, so the slide is negated to mirror the motion as
            // well.
            if (mirrorsLanes)
                return cubesMovements.Rows[currentRowIndex].Lanes[currentLaneIndex] * -1;
            return cubesMovements.Rows[currentRowIndex].Lanes[currentLaneIndex];
        }

        private TargetCube SetupTargetCube(int lane, int row, float cubeMovement,
            Action<int> hitTarget, Action<string> onPlayerCollision) {

            var targetCube = TargetCubesPool.Rent();

            var cubePosition = segmentPositionCalculator.FromLaneAndRow(
                lane, row, cubesPositions.RowsCount
            );

            targetCube.transform.position = cubePosition;

            int cubeHp = cubesHpCalculator.CalculateCubeHp(lane, row);
            // All cubes share the calculator's overall MinHp and MaxHp as their range.
            targetCube.Init(cubesHpCalculator.MinHp, cubesHpCalculator.MaxHp, cubeHp, name, hitTarget,
                onPlayerCollision);

            var moverBetweenLimits = targetCube.gameObject.GetComponent<MoverBetweenLimits>();
            // Movements under 0.01 in magnitude leave the cube static.
            if (Math.Abs(cubeMovement) < 0.01f)
                return targetCube;

            // The range is measured in lanes: movement 1.5 with lane width 2 slides between x and
            // x + 3, and negative values slide left.
            float range = cubeMovement * TrackSegment.LaneWidth;
            moverBetweenLimits.StartMoving(
                cubePosition.x, cubePosition.x + range,
                animationSeconds, animationStartTime
            );

            return targetCube;
        }
    }
}
