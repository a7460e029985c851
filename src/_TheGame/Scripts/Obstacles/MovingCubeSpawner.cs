/*
 * Spawns a single cube per segment that slides from side to side across the track. It rents the
 * cube, places it, sets its hit points from the segment's budget and starts its MoverBetweenLimits
 * between limits derived from the segment bounds.
 */
using System;
using System.Collections.Generic;
using _TheGame.Scripts.Tracks;
using UnityEngine;

namespace _TheGame.Scripts.Obstacles {
    [CreateAssetMenu(fileName = "MovingCubeSpawner", menuName = "Track/Moving Cube Spawner", order = 1)]
    public class MovingCubeSpawner : ScriptableObject, ObstacleSpawner {
        [SerializeField] private int lanesCount;

        private TrackSegment segment;
        private float laneWidth;
        private SegmentPositionCalculator segmentPositionCalculator;

        public GameObjectPool<TargetCube> TargetCubesPool { private get; set; }

        public IEnumerable<TargetCube> Spawn(TrackSegment theSegment, int safePathMaxHp, Action<int> hitTarget,
            Action<string> onPlayerCollision) {

            segment = theSegment;
            segmentPositionCalculator = new SegmentPositionCalculator(theSegment);
            laneWidth = TrackSegment.LaneWidth;

            List<TargetCube> targetCubes = new List<TargetCube>();

            var targetCube = InstantiateTargetCube(1, safePathMaxHp, hitTarget, onPlayerCollision);
            targetCubes.Add(targetCube);

            return targetCubes;
        }

        private TargetCube InstantiateTargetCube(int lane, int safePathMaxHp, Action<int> hitTarget,
            Action<string> onPlayerCollision) {

            var targetCube = TargetCubesPool.Rent();

            // x is replaced by the segment start, so only the z from FromLane is kept and the lane
            // argument has no effect on the position.
            targetCube.transform.position = new Vector3(
                segment.GetStartPosition().x,
                0,
                segmentPositionCalculator.FromLane(lane, 0.5f).z
            );

            var maxHp = safePathMaxHp;
            // Integer halving: a budget of 101 gives a minimum of 50 and a roll from 50 to 100.
            var minHp = maxHp / 2;
            var cubeHp = UnityEngine.Random.Range(minHp, maxHp);
            targetCube.Init(minHp, maxHp, cubeHp, name, hitTarget, onPlayerCollision);

            var moverBetweenLimits = targetCube.gameObject.GetComponent<MoverBetweenLimits>();
            var bounds = segment.BoundsCalculator.GetBounds();
            var boundsExtends = bounds.extents;
            // Shrinking the extents keeps the center: with extents.x 5 and lane width 2 the limits
            // become center ± 4, then ± 3.5 after the half-unit inset below.
            bounds.extents = new Vector3(boundsExtends.x - laneWidth / 2f, boundsExtends.y, boundsExtends.z);
            moverBetweenLimits.StartMoving(
                bounds.min.x + 0.5f, bounds.max.x - 0.5f,
                2f, UnityEngine.Random.Range(0, 2f)
            );

            return targetCube;
        }
    }
}
