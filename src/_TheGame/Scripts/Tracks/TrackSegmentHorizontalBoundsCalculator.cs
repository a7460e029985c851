/*
 * Computes, once at construction, a horizontal box centered on the segment's start x whose full
 * width is the lane count times LaneWidth, with zero height and depth.
 */
using UnityEngine;

namespace _TheGame.Scripts.Tracks
{
    public class TrackSegmentHorizontalBoundsCalculator : BoundsCalculator
    {
        private readonly TrackSegment segment;
        private readonly Bounds bounds;

        public TrackSegmentHorizontalBoundsCalculator(TrackSegment segment)
        {
            this.segment = segment;
            bounds = Calculate();
        }
        private Bounds Calculate()
        {
            var horizontalBounds = new Bounds();
            var lanes = segment.GetLanesCount();
            var equalizer = lanes % 2 == 1 ? TrackSegment.LaneWidth / 2f : 0f;
            // 6 lanes give 3 * 1.5 = 4.5; 5 lanes give 2 * 1.5 + 0.75 = 3.75, so an odd count adds
            // half a lane.
            var halfWidth = Mathf.Floor(lanes / 2f) * TrackSegment.LaneWidth + equalizer;
            
            horizontalBounds.center = new Vector3(segment.GetStartPosition().x, 0f, 0f);
            horizontalBounds.extents = new Vector3(halfWidth, 0f, 0f);
            return horizontalBounds;
        }

        public Bounds GetBounds() => bounds;
    }
}
