/*
 * Moves the player sideways from input deltas and keeps it on the track. Each non-zero movement,
 * while the player exists and is playing, shifts X by the scaled delta. That X is clamped between
 * the current segment's bounds, narrowed by raycasts to nearby obstacles and padded by the
 * player's width. The current segment comes from a downward raycast, which repeats only once the
 * player passes that segment's end Z. Moving tilts the model, and every frame RotateToZero eases
 * the roll back. When the new segment has fewer lanes than the previous one, the camera rig shifts
 * over two seconds while a collider follows the screen's top edge.
 */
using System;
using DG.Tweening;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.Serialization;


namespace _TheGame.Scripts
{
    public class PlayerController : MonoBehaviour
    {
        [SerializeField] private PlayerVariable player;
        public TransformVariable ShotsDestroyerCollider;
        /// <summary>
        /// Serves both as the obstacle raycast distance and as the length of the left and right ray
        /// direction vectors.
        /// </summary>
        private const float RayLength = 7f;

        private int layerMask;
        private int obstaclesLayer;

        private int trackSegmentLayer;
        private int trackSegmentLayerMask;

        [Header("Player Control")]
        [Tooltip("Multiplica el deplazamiento del touch por este factor")]
        [SerializeField] private float movementMultiplier = 1.2f;

        [Header("Tilt Control")]
        [Tooltip("Rota la nave en base al movimiento")]
        [SerializeField] private float tiltIntensity = 90f;

        [SerializeField] private float maxDegreesDelta = 40f;

        private TrackSegment currentSegment;
        /// <summary>
        /// Z the player must reach before the segment raycast runs again; it starts at 0 and is
        /// reset to 0.
        /// </summary>
        private float nextCheckPositionZ = 0;
        private readonly Vector3 leftCollisionRayDirection = new Vector3(-RayLength, 0, 0);
        private readonly Vector3 rightCollisionRayDirection = new Vector3(RayLength, 0, 0);

        private void Awake()
        {
            obstaclesLayer = LayerMask.NameToLayer("Obstacles");
            layerMask = LayerMask.GetMask("Obstacles");

            trackSegmentLayer = LayerMask.NameToLayer("Ground");
            // The same mask LayerMask.GetMask would give for Ground, built by shifting the layer
            // index.
            trackSegmentLayerMask = 1 << trackSegmentLayer;
        }

        private void Start()
        {
            // Both subscriptions end when this GameObject is disabled; Start runs only once per
            // component, so they are not set up again on re-enable.
            InputController.Instance
                .Movement
                .Where(delta => delta.x != 0 || delta.y != 0)
                .Where(_ => player.Value != null && player.Value.IsPlaying)
                .TakeUntilDisable(gameObject)
                .Subscribe(UpdatePlayerPosition);

            this.UpdateAsObservable()
                .Where(_ => player.Value != null && player.Value.IsPlaying)
                .TakeUntilDisable(gameObject)
                .Subscribe(_ => RotateToZero(player.Value.model.transform));
        }

        private void UpdatePlayerPosition(Vector2 move)
        {
            // Clearing the segment means the next player's first move forces a fresh segment
            // lookup.
            if (player.Value == null) {
                currentSegment = null;
                return;
            }

            float deltaX = move.x;
            deltaX *= movementMultiplier;

            var lastPosition = player.Value.transform.position;
            player.Value.transform.position = GetNewPlayerPosition(deltaX);

            Tilt(lastPosition, player.Value.transform.position);
        }

        private void Tilt (Vector3 lastPosition, Vector3 position)
        {
            Transform playerTransform = player.Value.model.transform;
            // Tilt is proportional to the world X change: moving 0.1 toward positive X gives (x -
            // (x + 0.1)) * 90 = -9 degrees.
            var tilt = (lastPosition.x - position.x) * tiltIntensity;

            var tiltAbs = Mathf.Abs(tilt);
            if (tiltAbs <= 0) return;

            var currentRotation = playerTransform.localRotation;
            var destinationRotation = Quaternion.Euler(
                currentRotation.eulerAngles.x,
                currentRotation.eulerAngles.y,
                tilt
            );

            // RotateTowards limits this step to maxDegreesDelta degrees from the current local
            // rotation.
            playerTransform.rotation = Quaternion.RotateTowards(
                currentRotation,
                destinationRotation,
                maxDegreesDelta
            );

            var currentZ = playerTransform.eulerAngles.z;
            // eulerAngles.z lies in 0 to 360; values above 180 become negative, so 350 turns into
            // -10 before the clamp to ±maxDegreesDelta.
            currentZ = currentZ > 180 ? currentZ - 360 : currentZ;
            // Only the clamped roll is kept; local X and Y rotation are written as 0.
            playerTransform.localEulerAngles = new Vector3(0, 0,
                Mathf.Clamp(currentZ, -maxDegreesDelta, maxDegreesDelta));
        }

        private static void RotateToZero(Transform playerTransform)
        {
            var currentRotation = playerTransform.rotation;
            var currentEulerAngles = currentRotation.eulerAngles;

            // Turns back toward zero roll at up to 130 degrees per second (100 * 1.3, scaled by
            // frame time).
            playerTransform.rotation = Quaternion.RotateTowards(
                playerTransform.rotation,
                Quaternion.Euler(
                    currentEulerAngles.x,
                    currentEulerAngles.y,
                    0f
                ),
                100f * 1.3f * Time.deltaTime
            );
        }

        private float GetPlayerPositionBound(Vector3 fromPosition, Vector3 direction, float defaultBound)
        {
            // The hit's X becomes the bound; with no obstacle within RayLength, the segment edge
            // passed in is kept.
            return Physics.Raycast(fromPosition, direction, out RaycastHit hit, RayLength, layerMask)
                ? hit.point.x
                : defaultBound;
        }

        private PlayerBounds CalculatePlayerMovementLimits(Bounds bounds)
        {
            var minBound = bounds.min.x;
            var maxBound = bounds.max.x;

            // Each detection point casts both ways, and the bounds only shrink, keeping the
            // tightest obstacle on each side: with a segment from -3 to 3 and a left hit at -1.5,
            // Max(-1.5, -3) makes the left bound -1.5.
            for (int i = 0, size = player.Value.collisionDetectionPoint.Length; i < size; i++)
            {
                Vector3 position = player.Value.collisionDetectionPoint[i].transform.position;
                float distanceToLeftBound = GetPlayerPositionBound(position, leftCollisionRayDirection, minBound);
                minBound = Math.Max(distanceToLeftBound, minBound);

                float distanceToRightBound = GetPlayerPositionBound(position, rightCollisionRayDirection, maxBound);
                maxBound = Math.Min(distanceToRightBound, maxBound);
            }

            return new PlayerBounds(minBound, maxBound);
        }

        private Vector3 GetNewPlayerPosition(float deltaX)
        {
            SetCurrentSegment();
            float xInsideBounds = CalculateXInsideBounds(deltaX);

            return new Vector3(
                xInsideBounds,
                player.Value.transform.position.y,
                player.Value.transform.position.z
            );
        }

        private float CalculateXInsideBounds(float deltaX)
        {
            Bounds bounds = currentSegment.BoundsCalculator.GetBounds();
            PlayerBounds movementLimits = CalculatePlayerMovementLimits(bounds);

            // The half width is padded by 10 percent and kept off each limit: with limits -2 and 2
            // and an extent of 0.5, X stays within -1.45 to 1.45.
            var colliderXExtent = player.Value.Bounds.extents.x * 1.1f;

            // Subtracting deltaX means a positive input delta moves the player toward negative X.
            float newX = Mathf.Clamp(
                player.Value.transform.position.x - deltaX,
                movementLimits.LeftBound + colliderXExtent,
                movementLimits.RightBound - colliderXExtent
            );

            return newX;
        }

        private void SetCurrentSegment()
        {
            Vector3 position = player.Value.transform.position;
            // Skips the raycast while a segment is known and the player is still short of its end
            // Z.
            if (currentSegment != null && position.z < nextCheckPositionZ)
            {
                return;
            }

            var lastSegment = currentSegment;
            RaycastHit[] firstRayCastHits = CastRaysDownFromPlayer(position);

            // Only the first hit is checked; with no hit, or one not on the Ground layer, the
            // previous segment is kept.
            if (firstRayCastHits.Length > 0 && firstRayCastHits[0].collider.gameObject.layer == trackSegmentLayer)
            {
                currentSegment = firstRayCastHits[0].collider.gameObject.GetComponentInParent<TrackSegment>();
                nextCheckPositionZ = currentSegment.GetEndPosition().z;
            }

            // Only runs after a previous segment existed; hitting the same segment again gives
            // equal lane counts and no camera move.
            if (lastSegment != null && lastSegment.GetLanesCount() > currentSegment.GetLanesCount())
            {
                MoveCameraOnGroundExpansion(2);
            }
        }

        private RaycastHit[] CastRaysDownFromPlayer(Vector3 playerPosition)
        {
            var rayLength = 7f;
            // The ray starts 2 units above the player and is cast 7 units, so ground up to 5 units
            // below counts; the debug line is drawn 10 units long.
            var raycastStartPosition = new Vector3(playerPosition.x, playerPosition.y + 2, playerPosition.z);
            var direction = new Vector3(0, -10, 0);
            var ray = new Ray(raycastStartPosition, direction);
            Debug.DrawRay(raycastStartPosition, direction, Color.red, 2);

            var hits = Physics.RaycastAll(ray, rayLength, trackSegmentLayerMask);

            // Nothing below the player ends the run; the empty array still goes back to the
            // caller.
            if (hits.Length == 0)
            {
                player.Value.DestroyPlayer();
                Debug.LogError("No se encontro el segmento debajo del player");
            }

            return hits;
        }

        private void MoveCameraOnGroundExpansion(float duration)
        {
            var mainCamera = Camera.main;
            // Only perspective cameras are moved.
            if (Camera.main.orthographic) return;

            Transform mainCameraTransform = mainCamera.transform.parent;

            // SetRelative makes the tween shift the camera's parent by (0, 2.5, -4) from its
            // current position rather than move it to that point.
            var cameraMovement = mainCameraTransform.DOLocalMove(new Vector3(0, 2.5f, -4), duration).SetRelative();

            // While the tween plays, every frame snaps the ShotsDestroyerCollider's Z to the
            // ground point under the top middle of the screen; disposal happens on completion.
            var onCameraMove = this.UpdateAsObservable()
                .Select(_ => ShotsDestroyerCollider.Value.transform)
                .Subscribe(SetToCameraTopPositionAtGroundHeight);
            cameraMovement.onComplete += () => { onCameraMove.Dispose(); };
        }

        // Pone el collider al nivel del piso y en el top de la camara.
        private static void SetToCameraTopPositionAtGroundHeight(Transform colliderTransform)
        {
            colliderTransform.position = new Vector3(
                colliderTransform.position.x,
                colliderTransform.position.y,
                CameraUtils.ScreenMiddleTopToWorldGroundPosition().z
            );
        }

        /// <summary>
        /// Only the check Z is cleared, so any position at or past Z 0 triggers a fresh segment
        /// lookup on the next move. Unity also calls a method with this name in the editor when the
        /// component is reset.
        /// </summary>
        public void Reset()
        {
            nextCheckPositionZ = 0;
        }
    }

    /// <summary>
    /// Immutable pair of world X limits for the player, left then right.
    /// </summary>
    internal class PlayerBounds
    {
        public readonly float LeftBound;
        public readonly float RightBound;

        public PlayerBounds(float leftBound, float rightBound)
        {
            LeftBound = leftBound;
            RightBound = rightBound;
        }
    }
}
