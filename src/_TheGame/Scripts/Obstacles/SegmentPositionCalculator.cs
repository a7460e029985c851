/*
 * Converts lane and row indices into world positions on a track segment, optionally mirroring the
 * lane order.
 */
using UnityEngine;

namespace _TheGame.Scripts.Obstacles {
    public class SegmentPositionCalculator {
        private readonly TrackSegment segment;
        private readonly bool mirrorsLanes;

        public SegmentPositionCalculator(TrackSegment trackSegment, bool mirrorsLanes = false) {
            segment = trackSegment;
            this.mirrorsLanes = mirrorsLanes;
        }

        public Vector3 FromLaneAndRow(int lane, int row, int rowsOffset, float normalizedPositionZ = 1f) {
            // Centers the lanes on the segment's x: with center 0 and width 2, four lanes give x
            // -3, -1, 1 and 3, and five lanes give -4 to 4.
            var leftLaneOffsetIfNeeded = segment.GetLanesCount() % 2 == 0 ? TrackSegment.LaneWidth / 2f : 0;
            var leftLaneX = segment.transform.position.x -
                           Mathf.Floor(segment.GetLanesCount() / 2f) * TrackSegment.LaneWidth +
                           leftLaneOffsetIfNeeded;

            // With the default of 1 the rows count back from the segment end: rows 0 and 1 of a
            // two-row layout sit 2 and 1 row lengths before it.
            var positionZ = Mathf.Lerp(segment.GetStartPosition().z, segment.GetEndPosition().z,
                                normalizedPositionZ)
                            + (row - rowsOffset) * TrackSegment.RowLength;

            var finalPosition = new Vector3(GetXPosition(lane, leftLaneX, TrackSegment.LaneWidth), 0f, positionZ);

            return finalPosition;
        }

        private float GetXPosition(int lane, float leftLaneX, float laneWidth) {
            if (mirrorsLanes)
                return leftLaneX + (segment.GetLanesCount() - 1 - lane) * laneWidth;
            return leftLaneX + lane * laneWidth;
        }

        public Vector3 FromLane(int lane, float normalizedPositionZ = 1f) =>
            FromLaneAndRow(lane, 1, 0, normalizedPositionZ);
    }
}
