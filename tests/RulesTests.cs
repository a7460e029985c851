/*
 * Tests game rules, mostly in isolation: stage thresholds, damage per second, ability stacking,
 * score text, cube hit points, spawner layouts, cube and shot damage, and the aura effect.
 * Parameters builds GameParameters from fresh ScriptableObject instances so each test starts from
 * known values. Spawner tests instead boot the scene and borrow its track segment and cube pool
 * through Spawn. Private state is read through Get and reflection. Lane and Hp turn spawned cubes
 * back into grid lanes and hit points for the assertions.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Example;
using UnityEngine;
using Xunit;
using _TheGame.Scripts;
using _TheGame.Scripts.Obstacles;
using _TheGame.Scripts.PowerUps;
using _TheGame.Scripts.Stages;
using _TheGame.Scripts.Tracks;
using _TheGame.Scripts.Utils;

namespace Game.Tests
{
    public class RulesTests : SceneTest
    {
        private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>
        /// Walks from the runtime type up through each base type, because a DeclaredOnly lookup
        /// sees only fields declared on that exact type. This is how private fields declared on a
        /// base class are reached. Throws MissingFieldException when no type in the chain has the
        /// name.
        /// </summary>
        internal static object Get(object target, string field)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var info = type.GetField(field, Any | BindingFlags.DeclaredOnly);
                if (info != null) return info.GetValue(target);
            }
            throw new MissingFieldException(field);
        }

        private static T Asset<T>() where T : ScriptableObject => ScriptableObject.CreateInstance<T>();

        /// <summary>
        /// BaseFireRate is fixed at 5, so only the stage and the base damage vary between tests.
        /// </summary>
        private static GameParameters Parameters(int stage, float baseDps)
        {
            var parameters = Asset<GameParameters>();
            parameters.CurrentStage = Asset<IntegerVariable>();
            parameters.CurrentStage.Value = stage;
            parameters.BaseFireRate = Asset<FloatVariable>();
            parameters.BaseFireRate.Value = 5f;
            parameters.BaseDamagePerSecond = Asset<FloatVariable>();
            parameters.BaseDamagePerSecond.Value = baseDps;
            return parameters;
        }

        // ---- stages ----

        [Theory]
        [InlineData(0, 9, 0)]
        [InlineData(0, 10, 1)]
        [InlineData(1, 50, 1)]
        [InlineData(1, 51, 2)]
        [InlineData(2, 1000, 2)]
        [InlineData(2, 1001, 3)]
        [InlineData(3, 5000, 3)]
        [InlineData(3, 5001, 4)]
        [InlineData(4, 20000, 4)]
        [InlineData(4, 20001, 5)]
        [InlineData(5, 100000, 5)]
        [InlineData(5, 100001, 6)]
        [InlineData(0, 6000, 4)]
        [InlineData(6, 0, 6)]
        public void StageAdvancesPastEachScoreThreshold(int stage, int score, int expected)
        {
            // Each case pairs a score at and just past a threshold (10, 51, 1001, 5001, 20001,
            // 100001). A score of 6000 from stage 0 passes four thresholds at once and lands on 4.
            // Stage 6 with a score of 0 stays at 6, so the stage is not lowered.
            var parameters = Parameters(stage, 5f);

            new StagesController(parameters).SetStage(score);

            Assert.Equal(expected, parameters.CurrentStage.Value);
        }

        [Theory]
        [InlineData(5f, 0)]
        [InlineData(5.5f, 1)]
        public void InitializeStageRestartsAtZeroOrOneWhenThePlayerUpgraded(float baseDps, int expected)
        {
            // Starting from stage 3, a base damage equal to the fire rate of 5 restarts at stage
            // 0, while 5.5 restarts at 1.
            var parameters = Parameters(3, baseDps);

            new StagesController(parameters).InitializeStage();

            Assert.Equal(expected, parameters.CurrentStage.Value);
        }

        [Theory]
        [InlineData(3, 5, 67.5f)]
        public void DamagePerSecondMultipliesLevelMultipliersAndFireRate(int power, int speed, float expected)
        {
            // Power 3 and speed 5 at the fixed fire rate of 5 must give 67.5, compared to three
            // decimal places.
            Assert.Equal(expected, Parameters(0, 0f).CalculateDamagePerSecond(power, speed), 3);
        }

        // ---- stats stacking ----

        [Fact]
        public void AbilitiesStackMultiplicativelyOnFreshBaseStats()
        {
            // Counts how often the base-stats factory runs, which shows whether CurrentStats
            // recomputes or returns a cached result.
            int baseCalls = 0;
            var manager = new PlayerStatsManager(() => { baseCalls++; return new PlayerStats(9f, 1.5f); });
            // SpeedIncrease is a non-public nested type, so it is created through reflection with
            // a factor of 2.
            var speedType = typeof(SpeedShotPowerUp).GetNestedType("SpeedIncrease", BindingFlags.NonPublic);
            var speed = (PlayerAbility)Activator.CreateInstance(speedType, 2f);
            var first = new DamagePowerUp.DamageIncrease(3f);
            manager.AddAbility(first);
            manager.AddAbility(new DamagePowerUp.DamageIncrease(3f));
            manager.AddAbility(speed);

            // Worked numbers: two damage increases of 3 on base 9 give 9 × 3 × 3 = 81, and speed 2
            // on base 1.5 gives 3. Removing one increase leaves 27, and resetting restores the
            // base values.
            var stacked = manager.CurrentStats();
            // Getting the same instance from an unchanged manager means the stats were cached. So
            // the factory ran three times in all: for stacked, after the removal and after the
            // reset.
            Assert.Same(stacked, manager.CurrentStats());
            manager.RemoveAbility(first);
            var afterRemoval = manager.CurrentStats();
            manager.ResetAbilities();
            var reset = manager.CurrentStats();

            Assert.Equal((81f, 3f, true, true), (stacked.DamageMultiplierValue, stacked.SpeedMultiplierValue, stacked.DamagePowerUpActive, stacked.SpeedPowerUpActive));
            Assert.Equal(27f, afterRemoval.DamageMultiplierValue);
            Assert.Equal((9f, 1.5f, false), (reset.DamageMultiplierValue, reset.SpeedMultiplierValue, reset.DamagePowerUpActive));
            Assert.Equal(3, baseCalls);
        }

        // ---- score formatting ----

        [Theory]
        [InlineData(0, "0", "0")]
        [InlineData(999, "999", "999")]
        [InlineData(1240, "1240", "1.2K")]
        [InlineData(9999, "9999", "10K")]
        [InlineData(10000, "10K", "10K")]
        [InlineData(12340, "12.34K", "12.3K")]
        [InlineData(1500000, "1.5M", "1.5M")]
        public void FormatsScoresInFullThousandsOrMillions(int score, string full, string shortForm)
        {
            // The invariant culture fixes the decimal separator as a dot, so "12.34K" and "1.5M"
            // match on any machine. The finally block restores the old culture even when the
            // assertion fails. Note that 9999 stays "9999" in full but rounds to "10K" in short
            // form.
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                Assert.Equal((full, shortForm), (score.FormatNumber(), ScoreUtil.ShortFormatNumber(score)));
            }
            finally { CultureInfo.CurrentCulture = culture; }
        }

        // ---- cube hit points ----

        [Fact]
        public void HpCalculatorGivesOneSafeLaneLowerHpAndAtLeastOneHp()
        {
            EngineHost.Reset(7);
            var easings = new CubesHpEasings
            {
                LanesCount = 3, RowsCount = 2,
                Rows = new[] { new CubesHpEasings.RowData { Lanes = new[] { 1f, 1f, 1f } }, new CubesHpEasings.RowData { Lanes = new[] { 0.5f, 0f, 2f } } }
            };
            for (int i = 0; i < 10; i++)
            {
                // Worked numbers with budget 100: row easing 1 puts the one safe lane in 40–59
                // (factors 0.4 to 0.6) and the other lanes in 80–119 (0.8 to 1.2). MinHp 20 equals
                // 100 × 0.4 × 0.5 and MaxHp 240 equals 100 × 1.2 × 2, from the second row's
                // easings. Lane 1 of row 1 has easing 0 yet still gets 1 hp.
                var calculator = new CubesHpCalculator(100, easings, 0.4, 0.6, 0.8, 1.2);
                var row0 = Enumerable.Range(0, 3).Select(lane => calculator.CalculateCubeHp(lane, 0)).ToArray();

                Assert.Equal((20, 240), (calculator.MinHp, calculator.MaxHp));
                Assert.All(row0, hp => Assert.True(hp >= 40 && hp < 60 || hp >= 80 && hp < 120, "hp " + hp));
                Assert.Single(row0, hp => hp < 60);
                Assert.Equal(1, calculator.CalculateCubeHp(1, 1));
            }
        }

        // ---- spawner layouts (through the scene's segment and cube pool) ----

        private TrackSegment segment;

        /// <summary>
        /// Boots the scene and gives the spawner the Loader's private cube pool, so cubes come from
        /// the pool the game uses. Spawns onto the scene's track segment with callbacks that do
        /// nothing, and stores the segment for Lane.
        /// </summary>
        private List<TargetCube> Spawn(ObstacleSpawner spawner, int budget)
        {
            Boot();
            segment = Find<TrackSegment>();
            spawner.TargetCubesPool = (GameObjectPool<TargetCube>)Get(Find<Loader>(), "targetCubesPool");
            return spawner.Spawn(segment, budget, _ => { }, _ => { }).ToList();
        }

        /// <summary>
        /// Turns a cube's x offset from the segment centre into a lane index. With 4 lanes, an
        /// offset of -1.5 lane widths gives -1.5 + 1.5 = 0.
        /// </summary>
        private int Lane(TargetCube cube) =>
            Mathf.RoundToInt((cube.transform.position.x - segment.transform.position.x) / TrackSegment.LaneWidth + (segment.GetLanesCount() - 1) / 2f);

        private static int Hp(TargetCube cube) => (int)Get(cube, "currentHp");

        [Theory]
        [InlineData(2, 100, 20, 30, 40, 60)]
        public void FullRowsFillEveryCellWithLowerHpOnTheSafeLane(int rows, int budget, int safeMin, int safeMax, int normalMin, int normalMax)
        {
            // With 2 rows and a budget of 100, safe-lane cubes must lie in 20–29 and the others in
            // 40–59. The upper bounds are passed minus one because InRange is inclusive and
            // currentHp is whole.
            var spawner = Asset<FullRowsSpawner>();
            spawner.Set("rowsCount", rows);
            var lanes = 4;
            spawner.Set("lanesCount", lanes);

            var cubes = Spawn(spawner, budget);

            Assert.Equal(segment.GetLanesCount() * rows, cubes.Count);
            Assert.Equal(lanes, segment.GetLanesCount());
            // The sorted lanes of all cubes must contain each lane exactly rows times, so every
            // cell is filled once.
            Assert.Equal(Enumerable.Range(0, lanes).SelectMany(l => Enumerable.Repeat(l, rows)), cubes.Select(Lane).OrderBy(l => l));
            Assert.All(cubes, cube => Assert.InRange(Hp(cube),
                Lane(cube) == spawner.currentSafeLane ? safeMin : normalMin,
                (Lane(cube) == spawner.currentSafeLane ? safeMax : normalMax) - 1));
        }

        [Fact]
        public void SpacedRowsAlternateCellsWithRowShareOfTheBudget()
        {
            var spawner = Asset<SpacedRowsSpawner>();
            spawner.Set("lanesCount", 4);
            spawner.Set("rowsCount", 4);

            // A 4 × 4 checkerboard gives 8 cubes spread over 4 distinct z values, one per row.
            var cubes = Spawn(spawner, 100);
            var zs = cubes.Select(c => c.transform.position.z).Distinct().OrderBy(z => z).ToList();

            Assert.Equal(8, cubes.Count);
            Assert.Equal(4, zs.Count);
            // A cube's lane plus its row index is always even, so filled cells alternate across
            // both lanes and rows.
            Assert.All(cubes, cube => Assert.Equal(0, (Lane(cube) + zs.IndexOf(cube.transform.position.z)) % 2));
            // The safe lane is found from the cubes with hp under 40, and exactly one such lane
            // must exist.
            var safeLanes = cubes.Where(c => Hp(c) < 40).Select(Lane).Distinct().ToList();
            Assert.Single(safeLanes);
            Assert.All(cubes, cube => Assert.InRange(Hp(cube), safeLanes.Contains(Lane(cube)) ? 20 : 40, safeLanes.Contains(Lane(cube)) ? 29 : 59));
        }

        /// <summary>
        /// Fills a grid asset's LanesCount, RowsCount and Rows through Set, with one row object
        /// built per entry of cells. Rows is created as an array of R so its element type matches
        /// the field.
        /// </summary>
        private static T Grid<T, R>(T grid, int lanes, int[][] cells, Func<int[], R> row) where T : class
        {
            grid.Set("LanesCount", lanes);
            grid.Set("RowsCount", cells.Length);
            var rows = Array.CreateInstance(typeof(R), cells.Length);
            for (int r = 0; r < cells.Length; r++) rows.SetValue(row(cells[r]), r);
            return grid.Set("Rows", rows);
        }

        private static CubesPositions Positions(params int[][] cells) =>
            Grid<CubesPositions, CubesPositions.RowData>(new CubesPositions(), 4, cells, l => new CubesPositions.RowData { Lanes = l });

        /// <summary>
        /// The int arrays only set the row count; every row gets easing 1 on all four lanes.
        /// </summary>
        private static CubesHpEasings Easings(int rows) =>
            Grid<CubesHpEasings, CubesHpEasings.RowData>(new CubesHpEasings(), 4, Enumerable.Repeat(new int[4], rows).ToArray(),
                _ => new CubesHpEasings.RowData { Lanes = new[] { 1f, 1f, 1f, 1f } });

        [Fact]
        public void StaticCubesStackByHeightAndUpperFloorsFall()
        {
            var spawner = Asset<StaticCubesSpawner>();
            // Each number is a stack height per cell, so 1 + 3 + 2 gives 6 cubes. The stacks of 1,
            // 3 and 2 give heights 0, then 0, 1, 2, then 0, 1.
            spawner.Set("cubesPositions", Positions(new[] { 1, 0, 3, 0 }, new[] { 0, 2, 0, 0 }));
            spawner.Set("cubesHpEasings", Easings(2));

            var cubes = Spawn(spawner, 100);

            Assert.Equal(6, cubes.Count);
            Assert.Equal(new[] { 0f, 0f, 0f, 1f, 1f, 2f }, cubes.Select(c => c.transform.position.y).OrderBy(y => y));
            // Only cubes above the ground use gravity.
            Assert.All(cubes, c => Assert.Equal(c.transform.position.y > 0, c.GetComponent<Rigidbody>().useGravity));
        }

        [Fact]
        public void MovingCubesSpawnOnlyInFilledCellsAndMoveOnlyWhenTold()
        {
            var spawner = Asset<MovingCubesSpawner>();
            spawner.Set("cubesPositions", Positions(new[] { 1, 1, 0, 1 }));
            spawner.Set("cubesHpEasings", Easings(1));
            // The movements per lane are 1, 0, 2 and 0.009. The 2 sits on an empty cell, so only
            // the three filled lanes spawn.
            spawner.Set("cubesMovements", Grid<CubesMovements, CubesMovements.RowData>(new CubesMovements(), 4,
                new[] { new int[4] }, _ => new CubesMovements.RowData { Lanes = new[] { 1f, 0f, 2f, 0.009f } }));

            var cubes = Spawn(spawner, 100);
            var start = cubes.Select(c => c.transform.position.x).ToList();
            EngineHost.Run(0.3f);
            // A cube counts as moved when its x changed by more than 1e-4 during 0.3 s. Only the
            // lane with movement 1 does; 0 and 0.009 leave their cubes in place.
            var moved = cubes.Select((c, i) => Math.Abs(c.transform.position.x - start[i]) > 1e-4f).ToList();

            Assert.Equal(3, cubes.Count);
            Assert.Equal(new[] { true, false, false }, moved);
        }

        [Fact]
        public void MoverSwingsBetweenItsWorldLimitsUnderAMovedParent()
        {
            var parent = new GameObject("Row");
            parent.transform.position = new Vector3(10f, 0f, 0f);
            // The parent sits at x = 10, so the checks show the limits 1 and 3 are world
            // positions. The cube starts at world x 1 and reaches 3 after one second.
            var cube = new GameObject("Cube", typeof(MoverBetweenLimits));
            cube.transform.SetParent(parent.transform, false);

            cube.GetComponent<MoverBetweenLimits>().StartMoving(1f, 3f, 1f);
            Assert.Equal(1f, cube.transform.position.x, 3);
            EngineHost.Run(1f);

            Assert.Equal(3f, cube.transform.position.x, 2);
        }

        [Fact]
        public void MovingCubeSpawnsOneCubeWithHpBetweenHalfAndFullBudget()
        {
            // With a budget of 100, the single cube's hp lies in 50–99 and its minimumHp is half
            // the budget, 50.
            var cubes = Spawn(Asset<MovingCubeSpawner>(), 100);

            Assert.Single(cubes);
            Assert.InRange(Hp(cubes[0]), 50, 99);
            Assert.Equal(50, (int)Get(cubes[0], "minimumHp"));
        }

        // ---- damage ----

        [Theory]
        [InlineData(10, 2.1f, 3, 7)]
        [InlineData(4, 50f, 4, 0)]
        public void CubeDamageIsRoundedUpAndCappedAtRemainingHp(int hp, float damage, int expectedReceived, int expectedHp)
        {
            Boot();
            var cube = ((GameObjectPool<TargetCube>)Get(Find<Loader>(), "targetCubesPool")).Rent();
            var received = new List<int>();
            // The list's Add is passed as a callback, so it records each damage amount the cube
            // reports.
            cube.Init(1, 10, hp, "test", received.Add, _ => { });

            // DamageCurrentHp is non-public, so it is invoked through reflection. Worked numbers:
            // 2.1 damage on 10 hp reports 3 and leaves 7; 50 damage on 4 hp reports only the
            // remaining 4 and leaves 0.
            typeof(TargetCube).GetMethod("DamageCurrentHp", Any).Invoke(cube, new object[] { damage });

            Assert.Equal(new[] { expectedReceived }, received);
            Assert.Equal(expectedHp, Hp(cube));
        }

        [Fact]
        public void ACubeWithAnEmptyHpRangeTakesTheFirstColour()
        {
            Boot();
            var cube = ((GameObjectPool<TargetCube>)Get(Find<Loader>(), "targetCubesPool")).Rent();

            // With all three values equal to 5 the hp range is empty, and the cube must show the
            // first colour mesh.
            cube.Init(5, 5, 5, "test", _ => { }, _ => { });

            Assert.Same(((Mesh[])Get(cube, "colorMeshes"))[0], ((MeshFilter)Get(cube, "mesh")).sharedMesh);
        }

        [Fact]
        public void ShotDamageIsSpentOnceAndResetRestoresIt()
        {
            Boot();
            // The prefab's shot is instantiated so the changes below touch only the copy.
            var shot = UnityEngine.Object.Instantiate(Find<AutoShooter>().shot);
            var damage = shot.Damage;
            var points = damage.damagePoints;
            damage.damagePoints *= 3;

            // The first use succeeds and deactivates the shot, and a second use fails. Reset must
            // then restore one possible hit and the damage points from before the tripling.
            Assert.True(damage.UseItOnce());
            Assert.False(shot.gameObject.activeSelf);
            Assert.False(damage.UseItOnce());
            damage.Reset();

            Assert.Equal((1, points), (damage.PossibleHitsLeft.Value, damage.damagePoints));
        }

        // ---- power-up aura ----

        [Fact]
        public void TheAuraBlinkFinishesOnlyWhenStopped()
        {
            var blink = new _TheGame.Scripts.FX.ParticlesBlinkEffect(new GameObject("Aura", typeof(ParticleSystem)).GetComponent<ParticleSystem>(), 0.5f);
            int finished = 0;
            blink.PlayEffect(Vector3.zero);
            // Running for one second, longer than the 0.5 passed in, must not finish the effect.
            // Only StopEffect emits, and it emits exactly one completion.
            UniRx.Observable.Subscribe(blink.FinishedPlaying(), _ => finished++);

            EngineHost.Run(1f);
            Assert.Equal(0, finished);
            blink.StopEffect();

            Assert.Equal(1, finished);
        }
    }
}
