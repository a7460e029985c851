/*
 * Keeps a run of pooled track segments laid end to end ahead of the player and recycles them as
 * the player passes. Each frame, Update tops the active list up to desiredSegmentCount. While
 * spawning is on, it also adds the player's z movement to currentSegmentDistance; once that
 * exceeds the first segment's WorldLength, the segment moves to pastSegments, and past segments
 * are cleaned up when far enough behind the player. StartSpawning fills the segments already laid
 * out, and segments added later are filled as they are created. Clear runs on the restart event
 * and before a second chance, returning every segment and resetting the provider.
 */
using System;
using System.Collections.Generic;
using _TheGame.Scripts.Enums;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace _TheGame.Scripts.Tracks
{
    public class TrackManager : MonoBehaviour
    {
        [Header("Character & Movements")]
        public PlayerVariable CurrentPLayerPosition;

        /// <summary>
        /// Lane count of the most recently provided segment, which is the furthest ahead, not the
        /// one the player is on.
        /// </summary>
        public int CurrentSegmentLanes { get; private set; }

        [SerializeField] 
        private int desiredSegmentCount = 5;
        /// <summary>
        /// A past segment is cleaned up once its origin is more than this far behind the player on
        /// z; the default of -2 means 2 units behind.
        /// </summary>
        [SerializeField]
        private float segmentRemovalDistance = -2f;
        [SerializeField] 
        private SegmentsProvider segmentsProvider;

        private readonly List<TrackSegment> segments = new List<TrackSegment>();
        private readonly List<TrackSegment> pastSegments = new List<TrackSegment>();
        
        private GameObject SegmentsRootParent { get; set; }

        private bool isSpawning;
        private float currentSegmentDistance;
        private Vector3 lastPosition;
        private ExecuteActionOnGameEvent onUseSecondChanceExecuteComponent;
        private ExecuteActionOnGameEvent onRestartExecuteComponent;
        
        private readonly UniRx.IntReactiveProperty spawnedSegmentsWithoutBatch = new UniRx.IntReactiveProperty(0);

        protected void Awake()
        {
            // Registers Clear for the RestartGame event through a component added at runtime.
            onRestartExecuteComponent = gameObject.AddComponent<ExecuteActionOnGameEvent>();
            onRestartExecuteComponent
                .ToExecute(() =>
                {
                    Clear();
                })
                .OnEvent(GameEventTypes.RestartGame);
        }

        private void Start()
        {
            // Making the Main scene active first puts the root object created next into that
            // scene, since new GameObjects go into the active scene.
            SceneManager.SetActiveScene(SceneManager.GetSceneByName("Main"));
            CreateParentRoot();
        }

        /// <summary>
        /// No-op defaults let segments be filled before SetCubesCollidersCallbacks is called.
        /// </summary>
        private Action<int> onHitTarget = _ => { };
        private Action<string> onPlayerCollision = _ => { };

        public void SetCubesCollidersCallbacks(Action<int> onHit, Action<string> onPlayerCollisionCallback)
        {
            onHitTarget = onHit;
            onPlayerCollision = onPlayerCollisionCallback;
        }

        /// <summary>
        /// Rebuilds the track from scratch and forces a power-up onto segment 1, the first segment
        /// that receives obstacles.
        /// </summary>
        public void RestartForSecondChance()
        {
            Clear();
            SpawnSegments();
            StartSpawning();
            segments[1].SpawnPowerUp(true);
        }

        private void CombineSegmentsFromRootParent()
        {
            StaticBatchingUtility.Combine(SegmentsRootParent);
            spawnedSegmentsWithoutBatch.Value = 0;
            SegmentsRootParent = null;

            CreateParentRoot();
        }

        /// <summary>
        /// Segment 0 stays empty, segment 1 gets only the first obstacle and the rest get full
        /// content, so at least two segments are needed. lastPosition is reset here so movement
        /// before spawning is not counted.
        /// </summary>
        public void StartSpawning()
        {
            isSpawning = true;
            
            lastPosition = CurrentPLayerPosition.Value.transform.position;
            
            segments[1].SpawnFirstObstacle(onHitTarget, onPlayerCollision);
            for (var i = 2; i < segments.Count; i++)
            {
                var segment = segments[i];
                segment.SpawnStuff(onHitTarget, onPlayerCollision);
            }
        }

        public void StopMoving()
        {
            isSpawning = false;
        }

        private void Clear()
        {
            Action<TrackSegment> recycleSegment = segment =>
            {
                segment.Cleanup();
            };
            segments.ForEach(recycleSegment);
            pastSegments.ForEach(recycleSegment);

            segments.Clear();
            pastSegments.Clear();
            segmentsProvider.Reset();
        }

        void Update()
        {
            SpawnSegments();

            // Segments are still laid out while not spawning, but distance tracking and recycling
            // wait.
            if (!isSpawning) return;
            if(CurrentPLayerPosition.Value == null) return;
            
            float playerZMovement = CurrentPLayerPosition.Value.transform.position.z - lastPosition.z;
            lastPosition = CurrentPLayerPosition.Value.transform.position;

            currentSegmentDistance += playerZMovement;
            // At most one segment is retired per frame; the leftover distance carries into the
            // next segment.
            if (currentSegmentDistance > segments[0].WorldLength)
            {
                currentSegmentDistance -= segments[0].WorldLength;
                pastSegments.Add(segments[0]);
                segments.RemoveAt(0);
            }

            var playerPosition = CurrentPLayerPosition.Value.transform.position;
            // i is decremented after RemoveAt so the element shifted into slot i is not skipped.
            for (int i = 0; i < pastSegments.Count; i++)
            {
                if ((pastSegments[i].transform.position - playerPosition).z < segmentRemovalDistance)
                {
                    pastSegments[i].Cleanup();
                    pastSegments.RemoveAt(i);
                    i--;
                }
            }
        }

        void SpawnSegments()
        {
            while (segments.Count < desiredSegmentCount)
            {
                SpawnNewSegment();
            }
        }

        void SpawnNewSegment()
        {
            var segment = InstantiateSegment();

            Vector3 attachPosition;
            // A new segment attaches to the end point of the last one; the first segment instead
            // starts at the cached initial point and resets the travelled distance.
            if (segments.Count > 0)
            {
                segments[segments.Count - 1].GetPointAt(1, out attachPosition, out _);
            }
            else
            {
                attachPosition = new Vector3(0, 0, CalculateInitialTrackPoint(segment.WorldLength));
                currentSegmentDistance = 0f;
            }

            segment.GetPointAt(0, out var curPosition, out _);
            // Offsets the transform so the new segment's start point lands on attachPosition. If
            // the transform is at z 0, its start point at z -3 and attachPosition at z 20, then
            // posToMove z is 23. Only z is kept, so x and y are set to zero.
            var posToMove = attachPosition + (segment.transform.position - curPosition);

            segment.transform.position = new Vector3(0f, 0f, posToMove.z);

            segments.Add(segment);

            // Segments created before StartSpawning stay empty until StartSpawning fills them.
            if (!isSpawning) return;
            segment.SpawnStuff(onHitTarget, onPlayerCollision);
        }

        /// <summary>
        /// Static, so the value is computed once and reused across restarts and manager instances;
        /// -100 marks it as not yet computed.
        /// </summary>
        private static float initialTrackPoint = NotInitializedTrackPoint;
        private const float NotInitializedTrackPoint = -100.0f;
        
        private static float CalculateInitialTrackPoint(float segmentLength)
        {
            if (Math.Abs(initialTrackPoint - NotInitializedTrackPoint) < 0.001f)
            {
                // Sets the start 1.8 segment lengths short of the z returned by
                // CameraUtils.ScreenMiddleTopToWorldGroundPosition.
                initialTrackPoint = CameraUtils.ScreenMiddleTopToWorldGroundPosition().z - segmentLength * 1.8f;
            }

            return initialTrackPoint;
        }

        TrackSegment InstantiateSegment()
        {
            var instance = segmentsProvider.Provide();
            instance.transform.SetParent(SegmentsRootParent.transform);
            CurrentSegmentLanes = instance.GetLanesCount();
            return instance;
        }

        private void CreateParentRoot()
        {
            if (SegmentsRootParent != null)
            {
                return;
            }

            SegmentsRootParent = new GameObject
            {
                name = "SegmentsRoot"
            };
            SegmentsRootParent.transform.position = Vector3.zero;
        }
    }
}
