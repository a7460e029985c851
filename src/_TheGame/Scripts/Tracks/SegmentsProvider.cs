/*
 * Supplies the sequence of track segments as a ScriptableObject asset. Initialize must run first:
 * it indexes stage configurations by stage number, initializes each with the cube pool, and
 * registers union configurations with a pool for each union prefab. Provide draws the next segment
 * from the current stage. When the previous and new segment codes joined together match a union
 * code, it returns a union segment and holds the new segment back for the next call. CleanUp
 * clears pools and pending state, and Reset restarts the sequence.
 */
using System;
using System.Collections.Generic;
using _TheGame.Scripts.Pools;
using Functional.Maybe;
using UnityEngine;

namespace _TheGame.Scripts.Tracks
{
    [CreateAssetMenu(fileName = "SegmentsProvider", menuName = "Track/Segments Provider", order = 1)]
    public class SegmentsProvider : ScriptableObject
    {
        /// <summary>
        /// The lookup maps are not serialized and are rebuilt from the serialized lists by
        /// Initialize. A repeated stage number or union code overwrites the earlier entry.
        /// </summary>
        private readonly Collections.Map.Map<int, StageConfiguration> stagesConfigurationsMap =
            Collections.Map.Map.Empty<int, StageConfiguration>();

        [SerializeField] private List<StageConfiguration> stagesConfigurations;

        private readonly Collections.Map.Map<string, UnionConfiguration> unionsConfigurationsMap =
            Collections.Map.Map.Empty<string, UnionConfiguration>();

        [SerializeField] private List<UnionConfiguration> unionsConfigurations;


        [SerializeField] private GameParameters gameParameters;


        private GameObjectPool<TargetCube> staticCubesPool;
        /// <summary>
        /// The code of the segment last returned by Provide, used to detect when a union is needed.
        /// </summary>
        private Maybe<string> lastSegmentCode = Maybe<string>.Nothing;
        private readonly PoolProvider<TrackSegment> segmentPoolProvider = new PoolProvider<TrackSegment>();
        /// <summary>
        /// A segment already rented and initialized but deferred because a union segment was
        /// returned in its place.
        /// </summary>
        private Maybe<TrackSegment> pendingSegment = Maybe<TrackSegment>.Nothing;

        public TrackSegment Provide()
        {
            var currentSegment = ProvideNextSegment();
            currentSegment = ProvideUnionSegmentIfRequired(currentSegment);
            // The recorded code is the one actually returned, which may be a union's. For example,
            // after "A" a drawn "B" matching union "AB" returns the union. The next call returns
            // the pending B and checks the union's code joined with "B".
            lastSegmentCode = currentSegment.GetCode().ToMaybe();
            return currentSegment;
        }

        private TrackSegment ProvideUnionSegmentIfRequired(TrackSegment segmentInstance)
        {
            // The first segment after a reset never gets a union, since there is no previous code.
            lastSegmentCode.Do(segmentCode =>
            {
                var joiningSegmentCode = $"{segmentCode}{segmentInstance.GetCode()}";
                unionsConfigurationsMap
                    .Get(joiningSegmentCode)
                    .Do((unionConfiguration) =>
                    {
                        pendingSegment = segmentInstance.ToMaybe();
                        segmentInstance = InstantiateUnionSegment(unionConfiguration.UnionSegmentPrefab);
                    });
            });
            return segmentInstance;
        }

        private TrackSegment ProvideNextSegment()
        {
            TrackSegment segmentInstance = null;
            int stage = gameParameters.CurrentStage.Value;
            pendingSegment
                .Do((segment) =>
                {
                    segmentInstance = segment;
                    pendingSegment = Maybe<TrackSegment>.Nothing;
                })
                .DoWhenAbsent(() => { segmentInstance = stagesConfigurationsMap[stage].InstantiateSegment(); });
            return segmentInstance;
        }

        private TrackSegment InstantiateUnionSegment(TrackSegment segmentToInstantiate)
        {
            var pool = segmentPoolProvider.Get(segmentToInstantiate);
            TrackSegment unionSegment = null;
            pool.Do((it) => { unionSegment = it.Rent(); });
            // Rented segments are moved back to the origin, so placement is left to the caller.
            unionSegment.transform.position = Vector3.zero;
            // A new, empty power-up pool provider is passed, unlike stage segments which share
            // their stage's power-up pools.
            unionSegment.Initialize(staticCubesPool, new PoolProvider<PowerUps.PowerUp>(), gameParameters);
            return unionSegment;
        }

        public void Initialize(GameObjectPool<TargetCube> cubesPool)
        {
            staticCubesPool = cubesPool;
            stagesConfigurations.ForEach((stageConfig =>
            {
                stagesConfigurationsMap[stageConfig.Stage] = stageConfig;
                stageConfig.Initialize(cubesPool, gameParameters);
            }));
            unionsConfigurations.ForEach(LoadUnionConfiguration);
        }

        private void OnDestroy()
        {
            CleanUp();
        }

        public void CleanUp()
        {
            Debug.Log("Destroying SegmentsProvider");
            stagesConfigurations.ForEach(stageConfig => { stageConfig.CleanUp(); });
            segmentPoolProvider.Clear();
            // Reset runs after the pools are cleared, so a pending segment is cleaned up only
            // after its pool is gone.
            Reset();
        }

        public void Reset()
        {
            lastSegmentCode = Maybe<string>.Nothing;
            // The pending segment is cleaned up, not returned to the caller.
            pendingSegment.Do(it => { it.Cleanup(); });
            pendingSegment = Maybe<TrackSegment>.Nothing;
        }

        private void LoadUnionConfiguration(UnionConfiguration unionConfiguration)
        {
            var unionSegmentPrefab = unionConfiguration.UnionSegmentPrefab;
            // One union segment is preloaded. Registering the same prefab twice keeps the first
            // pool.
            segmentPoolProvider.AddPool(unionSegmentPrefab, 1);
            unionsConfigurationsMap[unionConfiguration.UnionCode] = unionConfiguration;
        }
    }

    [Serializable]
    internal class UnionConfiguration
    {
        /// <summary>
        /// Matched against two segment codes joined with no separator: the previous segment's code
        /// followed by the new one's.
        /// </summary>
        public string UnionCode;
        public TrackSegment UnionSegmentPrefab;
    }
}
