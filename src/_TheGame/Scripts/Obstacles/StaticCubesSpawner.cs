/*
 * Builds static cube stacks from designer tables: each cell of CubesPositions gives how many cubes
 * are stacked there, and CubesHpEasings scales their hit points through a CubesHpCalculator. Each
 * Spawn randomly mirrors the lane order and rolls hit points separately for every cube in a stack.
 * Cubes above the ground floor are lifted and allowed to fall.
 */
using System;
using System.Collections.Generic;
using _TheGame.Scripts.Tracks;
using UnityEngine;

namespace _TheGame.Scripts.Obstacles {
    [CreateAssetMenu(fileName = "StaticCubesSpawner", menuName = "Track/Static Cubes Spawner", order = 5)]
    public class StaticCubesSpawner : ScriptableObject, ObstacleSpawner {
        [SerializeField] private CubesPositions cubesPositions;
        [SerializeField] private CubesHpEasings cubesHpEasings;

        [SerializeField] private double safeLaneMinHpMultiplier = 0.4;
        [SerializeField] private double safeLaneMaxHpMultiplier = 0.6;
        [SerializeField] private double normalLaneMinHpMultiplier = 0.8;
        [SerializeField] private double normalLaneMaxHpMultiplier = 1.2;

        private SegmentPositionCalculator segmentPositionCalculator;
        private CubesHpCalculator cubesHpCalculator;

        public GameObjectPool<TargetCube> TargetCubesPool { private get; set; }

        public IEnumerable<TargetCube> Spawn(TrackSegment segment, int safePathMaxHp, Action<int> hitTarget,
            Action<string> onPlayerCollision) {

            List<TargetCube> targetCubes = new List<TargetCube>();
            var rows = cubesPositions.Rows;
            // About half of the spawns mirror the lanes; hit points follow table indices, so they
            // mirror along with the positions.
            segmentPositionCalculator = new SegmentPositionCalculator(segment, UnityEngine.Random.value > .5f);
            cubesHpCalculator = new CubesHpCalculator(
                safePathMaxHp, cubesHpEasings,
                safeLaneMinHpMultiplier, safeLaneMaxHpMultiplier,
                normalLaneMinHpMultiplier, normalLaneMaxHpMultiplier);

            for (int currentLaneIndex = 0; currentLaneIndex < cubesPositions.LanesCount; currentLaneIndex++) {
                for (int currentRowIndex = 0; currentRowIndex < rows.Length; currentRowIndex++) {
                    // A cell value of 3 stacks three cubes on floors 0, 1 and 2; zero or negative
                    // values add none.
                    int cubesFloor = rows[currentRowIndex].Lanes[currentLaneIndex];
                    for (var floor = 0; floor < cubesFloor; floor++) {
                        // Each cube in a stack gets its own roll from the same cell's range.
                        var cubeHp = CalculateCubeHp(currentLaneIndex, currentRowIndex);
                        var instantiatedTargetCube = SetupTargetCube(currentLaneIndex, currentRowIndex,
                            floor, cubeHp, hitTarget, onPlayerCollision);

                        targetCubes.Add(instantiatedTargetCube);
                    }
                }
            }

            return targetCubes;
        }

        private int CalculateCubeHp(int lane, int row) =>
            cubesHpCalculator.CalculateCubeHp(lane, row);

        private TargetCube SetupTargetCube(
            int lane, int row, int floor, int cubeHp, Action<int> hitTarget, Action<string> onPlayerCollision) {

            var targetCube = TargetCubesPool.Rent();

            targetCube.transform.position =
                segmentPositionCalculator.FromLaneAndRow(lane, row, cubesPositions.RowsCount);
            // Every cube shares the calculator's overall MinHp and MaxHp as its range.
            targetCube.Init(cubesHpCalculator.MinHp, cubesHpCalculator.MaxHp, cubeHp, name, hitTarget,
                onPlayerCollision);
            SetupIfCubeIsHigh(floor, targetCube);

            return targetCube;
        }

        /// <summary>
        /// Floor 0 stays at the y of 0 that FromLaneAndRow sets; higher floors are raised by floor
        /// times cube height, e.g. floor 2 sits at 2 heights, and are allowed to fall.
        /// </summary>
        private static void SetupIfCubeIsHigh(int floor, TargetCube cube) {
            if (floor <= 0)
                return;

            cube.CanFall(true);

            cube.transform.position = new Vector3(
                cube.transform.position.x,
                floor * cube.Height(),
                cube.transform.position.z
            );
        }
    }
}
