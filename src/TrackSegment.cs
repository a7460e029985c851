/*
 * Represents one pooled piece of track. It exposes a start and end point and a piecewise-linear
 * path through the children of pathParent, and fills itself with obstacle cubes and an optional
 * power-up. Initialize must run before any spawning: it casts the serialized spawner assets, gives
 * each one the target cube pool, and stores the game parameters and the power-up pool provider.
 * SpawnFirstObstacle or SpawnStuff then add cubes through the spawners and collect them in cubes,
 * so Cleanup or OnDisable can return them. Cleanup also clears the power-up flag and returns the
 * segment itself through its pool helper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using _TheGame.Scripts;
using _TheGame.Scripts.Obstacles;
using _TheGame.Scripts.Pools;
using _TheGame.Scripts.PowerUps;
using _TheGame.Scripts.Tracks;
using Functional.Maybe;
using UnityEngine;

public class TrackSegment: MonoBehaviour, _TheGame.Scripts.Pools.PoolableGameObjectObservable<TrackSegment>, PoolReturnable
{
    /// <summary>
    /// Straight-line distance between the first two path children, measured once in Awake; the
    /// track manager compares the player's travelled distance against it.
    /// </summary>
    public float WorldLength { get; private set; }
	
    [SerializeField]
    private string segmentCode;
    [SerializeField] private int lanesCount = 6;

    [SerializeField]
    private Transform pathParent;

    [SerializeField] private PowerUp[] possiblePowerUps;

    /// <summary>
    /// Width of one lane in world units; the horizontal bounds calculator multiplies it by the lane
    /// count.
    /// </summary>
    public const float LaneWidth = 1.5f;
    public const float RowLength = 2.25f;

    /// <summary>
    /// Typed as ScriptableObject so it can be assigned in the inspector; OnValidate nulls it unless
    /// it is an ObstacleSpawner, and Initialize casts it.
    /// </summary>
    [SerializeField] private ScriptableObject firstObstacleSpawner;
    private ObstacleSpawner initialObstacleSpawner;
    [SerializeField] private List<ScriptableObject> possibleMainObstaclesSpawners;
    private List<ObstacleSpawner> mainObstacleSpawners;
    [SerializeField] private List<ScriptableObject> possibleMiddleObstaclesSpawners;
    private List<ObstacleSpawner> middleObstaclesSpawners;

    /// <summary>
    /// Cubes spawned on this segment, kept so they can go back to their pool when the segment is
    /// disabled or cleaned up.
    /// </summary>
    private List<TargetCube> cubes = new List<TargetCube>();
    
    private PoolableObjectHelper<TrackSegment> poolableHelper;

    private Transform segmentStart;
    private Transform segmentEnd;

    private GameParameters gameParameters;
    private PoolProvider<PowerUp> powerUpsPoolProvider;
    /// <summary>
    /// Limits the segment to one power-up between resets; Initialize and Cleanup clear it.
    /// </summary>
    private bool powerUpSpawned;

    public BoundsCalculator BoundsCalculator { get; private set; }

    /// <summary>
    /// Path child 0 is taken as the start and child 1 as the end, so pathParent needs at least two
    /// children.
    /// </summary>
    private void Awake()
    {
        segmentStart = pathParent.GetChild(0);
        segmentEnd = pathParent.GetChild(1);
        WorldLength = (segmentStart.position - segmentEnd.position).magnitude;

        poolableHelper = new PoolableObjectHelper<TrackSegment>(this);
        BoundsCalculator = new TrackSegmentHorizontalBoundsCalculator(this);
    }

    /// <summary>
    /// Drops inspector entries that are not ObstacleSpawner assets, empty slots included, so the
    /// casts in Initialize succeed for every entry that passed this filter.
    /// </summary>
    protected void OnValidate()
    {
        possibleMainObstaclesSpawners = possibleMainObstaclesSpawners
            .Where((spawnerCandidate) => spawnerCandidate is ObstacleSpawner)
            .ToList();
        
        possibleMiddleObstaclesSpawners = possibleMiddleObstaclesSpawners
            .Where((spawnerCandidate) => spawnerCandidate is ObstacleSpawner)
            .ToList();

        if (!(firstObstacleSpawner is ObstacleSpawner))
        {
            firstObstacleSpawner = null;
        }
    }

    private void OnDisable()
    {
        RemoveCubes();
    }

    private void RemoveCubes()
    {
        // Each entry is checked against null before returning, because a cube whose Unity object
        // was destroyed compares equal to null.
        cubes?.ForEach(cube =>
        {
            if (cube != null) cube.ReturnToPool();
        });
        
        cubes?.Clear();
    }

    /// <summary>
    /// Rebuilds the typed spawner lists from the serialized assets and points each spawner's
    /// TargetCubesPool at the given pool.
    /// </summary>
    public void Initialize(GameObjectPool<TargetCube> targetCubesPool, 
        PoolProvider<PowerUp> aPowerUpsPoolProvider, GameParameters theGameParameters)
    {
        powerUpSpawned = false;
        mainObstacleSpawners = possibleMainObstaclesSpawners.Select(spawner => (ObstacleSpawner) spawner).ToList();
        middleObstaclesSpawners = possibleMiddleObstaclesSpawners.Select(spawner => (ObstacleSpawner) spawner).ToList();
        initialObstacleSpawner = (ObstacleSpawner) firstObstacleSpawner;

        gameParameters = theGameParameters;
        powerUpsPoolProvider = aPowerUpsPoolProvider;
        
        if(initialObstacleSpawner != null) initialObstacleSpawner.TargetCubesPool = targetCubesPool;
        mainObstacleSpawners.ForEach(spawner => spawner.TargetCubesPool = targetCubesPool);
        middleObstaclesSpawners.ForEach(spawner => spawner.TargetCubesPool = targetCubesPool);
    }

    public int GetLanesCount() => lanesCount;

    /// <summary>
    /// Converts a world distance into the fraction GetPointAt uses: with WorldLength 9, wt 4.5
    /// gives t 0.5, and distances past WorldLength clamp to the end.
    /// </summary>
    public void GetPointAtInWorldUnit(float wt, out Vector3 pos, out Quaternion rot)
    {
        var t = wt / WorldLength;
        GetPointAt(t, out pos, out rot);
    }

    public void GetPointAt(float t, out Vector3 pos, out Quaternion rot)
    {
        float clampedT = Mathf.Clamp01(t);

        // Maps t onto the chain of path children: with 3 children and t 0.75, tParam is 1.5, so
        // the result lies halfway between child 1 and child 2.
        float tParam = (pathParent.childCount - 1) * clampedT;
        int startChildIndex = Mathf.FloorToInt(tParam);

        float u = tParam - startChildIndex;
        Transform segStart = pathParent.GetChild(startChildIndex);

        // Reached when t is 1 or more: the last child is returned directly because there is no
        // next child to interpolate towards.
        if (startChildIndex == pathParent.childCount - 1)
        {
            pos = segStart.position;
            rot = segStart.rotation;
            return;
        }

        Transform segEnd = pathParent.GetChild(startChildIndex + 1);

        pos = Vector3.Lerp(segStart.position, segEnd.position, u);
        rot = Quaternion.Lerp(segStart.rotation, segEnd.rotation, u);
    }

    /// <summary>
    /// Returns the cubes before the segment itself goes back to the pool, and resets the power-up
    /// flag so a reused segment can hold a new one.
    /// </summary>
    public void Cleanup()
    {
        powerUpSpawned = false;
        RemoveCubes();
        ReturnToPool();
    }

    /// <summary>
    /// Attempts the main obstacle whenever main spawners exist, the middle one about half the time,
    /// and the power-up only when ShouldSpawnPowerUp allows it.
    /// </summary>
    public void SpawnStuff(Action<int> onHitTarget, Action<string> onPlayerCollision)
    {
        SpawnMainObstacle(onHitTarget, onPlayerCollision);
        SpawnMiddleObstacle(onHitTarget, onPlayerCollision);
        SpawnPowerUp();
    }

    public void SpawnFirstObstacle(Action<int> onHitTarget, Action<string> onPlayerCollision)
    {
        if (initialObstacleSpawner != null)
        {
            SpawnCubes(initialObstacleSpawner, onHitTarget, onPlayerCollision);
        }
    }

    private void SpawnMainObstacle(Action<int> onHitTarget, Action<string> onPlayerCollision)
    {
        DecideMainObstacle()
            .Do(spawner => { SpawnCubes(spawner, onHitTarget, onPlayerCollision); });
    }
    
    private void SpawnMiddleObstacle(Action<int> onHitTarget, Action<string> onPlayerCollision)
    {
        DecideMiddleObstacle()
            .Do(spawner => { SpawnCubes(spawner, onHitTarget, onPlayerCollision); });
    }
    
    private void SpawnCubes(ObstacleSpawner spawner, Action<int> onHitTarget, Action<string> onPlayerCollision)
    {
        cubes.AddRange(spawner.Spawn(this, GetSafeHp(),onHitTarget, onPlayerCollision));
    }

    /// <summary>
    /// Hit points for spawned cubes are the damage the player could deal while crossing the
    /// segment, truncated to int with a floor of 4. For example, length 18, scroll velocity 6 and 2
    /// damage per second give 3 seconds and 6 hp, while a result of 3.2 is raised to 4.
    /// </summary>
    private int GetSafeHp()
    {
        var safeHp = MaxDamagePossible();
        safeHp = Mathf.Max(safeHp, 4f);
        return (int)safeHp;
    }

    /// <summary>
    /// Crossing time is the z length divided by the scroll velocity; multiplying it by the base
    /// damage per second gives the damage.
    /// </summary>
    private float MaxDamagePossible()
    {
        var timeToFinalize = GetLength() / gameParameters.PlayerParameters.ScrollVelocity.Value;
        return timeToFinalize * gameParameters.BaseDamagePerSecond.Value;
    }

    /// <summary>
    /// Uses only the z difference between start and end, unlike WorldLength, which is the full 3D
    /// distance.
    /// </summary>
    private float GetLength()
    {
        return segmentEnd.position.z - segmentStart.position.z;
    }

    private Maybe<ObstacleSpawner> DecideMainObstacle()
    {
        var spawnersCount = mainObstacleSpawners.Count;
        if(spawnersCount == 0)
            return Maybe<ObstacleSpawner>.Nothing;

        var chosenIndex = UnityEngine.Random.Range(0, spawnersCount);
        return mainObstacleSpawners[chosenIndex].ToMaybe();
    }

    /// <summary>
    /// A roll below 0.5 skips the middle obstacle, so when spawners are configured roughly half the
    /// calls produce one.
    /// </summary>
    private Maybe<ObstacleSpawner> DecideMiddleObstacle()
    {
        var roulette = UnityEngine.Random.Range(0f, 1f);
        var spawnersCount = middleObstaclesSpawners.Count;
        
        if (spawnersCount == 0 || roulette < 0.5f)
            return Maybe<ObstacleSpawner>.Nothing;

        var chosenIndex = UnityEngine.Random.Range(0, spawnersCount);
        return middleObstaclesSpawners[chosenIndex].ToMaybe();
    }

    public Vector3 GetEndPosition()
    {
        return segmentEnd.transform.position;
    }
    
    public Vector3 GetStartPosition()
    {
        return segmentStart.transform.position;
    }

    public PowerUp[] PossiblePowerUps() => possiblePowerUps;

    /// <summary>
    /// force bypasses the probability check but not powerUpSpawned, so at most one power-up appears
    /// until Cleanup or Initialize; if the provider has no pool for the drawn prefab, nothing
    /// spawns.
    /// </summary>
    public void SpawnPowerUp(bool force)
    {
        if(!ShouldSpawnPowerUp() && !force) return;
        GetRandomPowerUpFromPool()
            .Where(_ => !powerUpSpawned)
            .Do(powerUpPool =>
            {
                powerUpSpawned = true;
                var powerUp = powerUpPool.Rent();
                
                var positionCalculator = new SegmentPositionCalculator(this, false);
                // Integer Random.Range excludes its maximum, so the lane lies between 1 and
                // lanesCount - 1 and lane 0 is never chosen.
                var anyPlayerLaneIndex = UnityEngine.Random.Range(1, lanesCount);
                powerUp.transform.position = positionCalculator.FromLane(anyPlayerLaneIndex, 0.25f);
            });
    }

    private void SpawnPowerUp()
    {
        SpawnPowerUp(false);
    }

    /// <summary>
    /// Power-ups appear only after the player has upgraded, and then with a 30% chance per call.
    /// </summary>
    private bool ShouldSpawnPowerUp()
    {
        return gameParameters.PlayerDidUpgrade() && UnityEngine.Random.Range(0f, 1f) < 0.3f;
    }

    private Maybe<GameObjectPool<PowerUp>> 
        GetRandomPowerUpFromPool()
    {
        // Picks a prefab uniformly and looks up its pool; the draw happens even when the segment
        // already holds a power-up.
        var randomIndex = UnityEngine.Random.Range(0, possiblePowerUps.Length);
        var powerUpPrefab = possiblePowerUps[randomIndex];
        return powerUpsPoolProvider.Get(powerUpPrefab);
    }

    public IObservable<TrackSegment> WhenReadyToReturn()
    {
        return poolableHelper.WhenReadyToReturn();
    }

    public void ReturnToPool()
    {
        poolableHelper.ReturnToPool();
    }

    public string GetCode() => segmentCode;
}
