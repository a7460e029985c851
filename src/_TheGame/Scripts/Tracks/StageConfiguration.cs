/*
 * Describes one track stage as a ScriptableObject asset: a weighted list of segment prefabs with
 * their pools and the power-up pools they need. Initialize stores the shared cube pool and game
 * parameters and builds the pools once, until CleanUp clears them. InstantiateSegment picks a
 * prefab by weighted random choice, rents it and initializes it with the stage's pools.
 */
using System;
using System.Collections.Generic;
using _TheGame.Scripts.Pools;
using _TheGame.Scripts.PowerUps;
using Functional.Maybe;
using UnityEngine;

namespace _TheGame.Scripts.Tracks
{
    [CreateAssetMenu(fileName = "StageConfiguration", menuName = "Track/Stage Configuration", order = 2)]
    public class StageConfiguration : ScriptableObject
    {
        public int Stage;
        
        [SerializeField]
        private List<TrackSegmentConfiguration> possibleSegments;
        private GameParameters gameParameters;
        /// <summary>
        /// This guards InitializePools so repeated Initialize calls do not reload configurations.
        /// CleanUp resets it so the next Initialize rebuilds the cleared pools.
        /// </summary>
        private bool initialized = false;    
        private StageConfiguration currentStageConfig;
        private readonly Collections.Map.Map<TrackSegment, TrackSegmentConfiguration> segmentConfigurations =
            Collections.Map.Map.Empty<TrackSegment, TrackSegmentConfiguration>();


        private readonly PoolProvider<TrackSegment> segmentPoolProvider = new PoolProvider<TrackSegment>();
        private readonly PoolProvider<PowerUp> powerUpPoolProvider = new PoolProvider<PowerUp>();


        private GameObjectPool<TargetCube> CubesPool { get; set; }



        public TrackSegment InstantiateSegment()
        {
            TrackSegment segmentToInstantiate = DecideSegment();
            Maybe<GameObjectPool<TrackSegment>> pool = segmentPoolProvider.Get(segmentToInstantiate);
            TrackSegment segment = null;
            // Renting depends on the pool made for this prefab in LoadConfiguration.
            pool.Do(it => { segment = it.Rent(); });
            segment.transform.position = Vector3.zero;
            segment.Initialize(CubesPool, powerUpPoolProvider, gameParameters);
            return segment;
        }

        private TrackSegment DecideSegment()
        {
            // Weights are added up in list order and the first prefab whose running total exceeds
            // the draw is chosen. For example, with 0.5, 0.3 and 0.2, a draw of 0.65 passes 0.5
            // and picks the second prefab at 0.8.
            float randomValue = UnityEngine.Random.value;

            float accumulatedProbability = 0f;
            foreach (var segmentConfig in possibleSegments)
            {
                accumulatedProbability = accumulatedProbability + segmentConfig.SegmentProbability;

                if (randomValue < accumulatedProbability)
                {
                    return segmentConfig.TrackSegmentPrefab;
                }
            }

            // If the weights sum to less than the draw, including a draw of 1 with weights summing
            // to 1, the first prefab is used.
            return possibleSegments[0].TrackSegmentPrefab;
        }

        public void Initialize(GameObjectPool<TargetCube> staticCubesPool, GameParameters theGameParameters)
        {
            gameParameters = theGameParameters;
            CubesPool = staticCubesPool;
            InitializePools();
        }

        
        private void OnDestroy()
        {
            CleanUp();
        }

        public void CleanUp()
        {
            initialized = false; 
            segmentPoolProvider.Clear();
            powerUpPoolProvider.Clear();
        }
        
        private void InitializePools()
        {
            if ( initialized ) return;
            possibleSegments.ForEach(LoadConfiguration);
            initialized = true;
        }

        private void LoadConfiguration(TrackSegmentConfiguration segmentConfig)
        {
            var segmentPrefab = segmentConfig.TrackSegmentPrefab;
            // Five instances are preloaded per segment prefab and three per power-up prefab. A
            // power-up used by several segments gets a single shared pool, since repeated AddPool
            // calls for one prefab are ignored.
            segmentPoolProvider.AddPool(segmentPrefab, 5);
            
            Array.ForEach(segmentPrefab.PossiblePowerUps(), (powerUpPrefab) =>
            {
                powerUpPoolProvider.AddPool(powerUpPrefab, 3);
            });

            // A prefab listed twice keeps its last configuration in this map.
            segmentConfigurations[segmentConfig.TrackSegmentPrefab] = segmentConfig;
        }
    }
    
    [Serializable]
    public class TrackSegmentConfiguration
    {
        public TrackSegment TrackSegmentPrefab;
        public float SegmentProbability;
    }
}
