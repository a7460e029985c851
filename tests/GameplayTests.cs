/*
 * Plays whole sessions of the scene through scripted touch, drag, release, click and wait
 * commands, and checks what a player would see. This covers the menu giving way to the game,
 * steering and track edges, shooting, death and the second-chance offer, game over and its ads,
 * the review prompt, power-ups, underground cubes and camera widening. The static helpers look the
 * ship, the Game state and the saved data up again on every access, so they follow objects that a
 * revive or a scene reload replaces. RunUntil steps single frames until a condition holds, and Die
 * and most waits are built on it. The navigator test builds its own recording states instead of
 * using the scene.
 */
using System;
using System.Linq;
using Example;
using TMPro;
using UnityEngine;
using Xunit;
using _TheGame.Scripts;
using _TheGame.Scripts.Obstacles;
using _TheGame.Scripts.PowerUps;
using _TheGame.Scripts.StateMachine;
using _TheGame.Scripts.StateMachine.States;
using GameScreen = _TheGame.Scripts.StateMachine.States.Game;
using GameState = _TheGame.Scripts.StateMachine.GameState;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>The jobs of a session, driven through scene "Main" as a player would.</summary>
    public class GameplayTests : SceneTest
    {
        /// <summary>
        /// Found again on every read, so once the ship is destroyed this reads null; Die and
        /// several asserts wait for exactly that.
        /// </summary>
        static PlayerCharacter Ship => Find<PlayerCharacter>();
        /// <summary>
        /// The navigator hands back its generic State for GameState.Game, so the cast exposes the
        /// session's score, parameters and second-chance widget.
        /// </summary>
        static GameScreen Session => (GameScreen)Navigator.instance.FindState(GameState.Game);
        static PlayerData Data => DataPersistence.Instance.Data;
        /// <summary>
        /// Reads the displayed text of a named UI object, so the asserts compare what the screen
        /// shows and not only the saved numbers.
        /// </summary>
        static string Label(string name) => Named(name).GetComponent<TMP_Text>().text;

        // Boots, slides to start and keeps the finger down.
        void StartRun()
        {
            Boot();
            // The finger goes down at the horizontal middle (540) and is not released, so later
            // drag commands steer the ship relative to this point.
            Play("touch 540 1300");
        }

        // Runs frames until the condition holds (at most `seconds` of game time).
        static bool RunUntil(Func<bool> condition, float seconds)
        {
            // Counts 60 steps per second of game time, so 6f allows at most 360 frames. The
            // condition is checked before each step, so a condition already true costs no frames.
            for (int i = 0; i < seconds * 60 && !condition(); i++) EngineHost.Step();
            // Checked once more after the loop, so a condition that became true on the last
            // allowed frame still counts as success.
            return condition();
        }

        // Keeps the ship in the middle until a cube kills it; the second-chance offer shows.
        void Die()
        {
            // Nothing steers here, so the ship keeps its lane until a cube ends it; the assert
            // fails if that takes more than 6 s.
            Assert.True(RunUntil(() => Ship == null, 6f));
            // Lifting the finger and waiting 0.2 s gives the game time to bring up the offer
            // before the caller looks for it.
            Play("release", "wait 0.2");
        }

        [Fact]
        public void SlideToStartTakesTheMenuIntoTheGame()
        {
            Boot();
            Assert.NotNull(Find<MainMenu>());

            Play("touch 540 1300", "wait 0.5");

            Assert.Equal(GameState.Game, CurrentState);
            Assert.Null(Find<MainMenu>());
            Assert.True(Ship.IsPlaying);
            Assert.Empty(Errors);
        }

        [Fact]
        public void ShotsDestroyCubesAndTheScoreRises()
        {
            StartRun();
            // The first row's cube in the second lane, where the ship goes.
            var cube = Object.FindObjectsOfType<TargetCube>().OrderBy(c => c.transform.position.z)
                .First(c => Math.Abs(c.transform.position.x + 0.75f) < 0.1f);
            // 472 is 68 px left of the 540 start, which moves the ship into that second lane; 4 s
            // lets it fire on the cube.
            Play("drag 472 1300", "wait 4");

            Assert.False(cube.gameObject.activeSelf); // shot away, back in its pool
            Assert.True(Session.CurrentScore > 0);
            // The label must show exactly the session's score as a plain integer.
            Assert.Equal(Session.CurrentScore.ToString(), Label("ScoreText"));
            Assert.Empty(Errors);
        }

        [Fact]
        public void TheShipFollowsTheFingerAndStopsAtTheTrackEdges()
        {
            StartRun();
            Play("drag 472 1300");
            var left = Ship.transform.position.x;
            // A drag 68 px left must move the ship more than 0.3 units off centre.
            Assert.True(left < -0.3f, "ship at " + left);

            Play("drag 592 1300");
            // 120 px back to the right must carry the ship at least 0.5 units past its left
            // position.
            Assert.True(Ship.transform.position.x > left + 0.5f);

            // The first segment has four lanes of 1.5: its edges are at +-3, minus the ship's half width.
            Play("drag 0 1300");
            // -3 plus a half width of 0.4 to 0.7 gives the accepted range of -2.6 to -2.3, so a
            // ship pushed past the track edge would fail here.
            Assert.InRange(Ship.transform.position.x, -2.6f, -2.3f);
            // Drags to 1080, the right side of the screen, then checks the mirrored range on the
            // right edge.
            Play("drag 1080 1300", "drag 1080 1300");
            Assert.InRange(Ship.transform.position.x, 2.3f, 2.6f);
        }

        [Fact]
        public void TheShipMovedPastTheTrackEndIsDestroyedWithoutAnException()
        {
            StartRun();
            Play("drag 472 1300");
            // Puts the ship 10000 units ahead, beyond any spawned segment, before the next drag
            // makes the game look for the track under it.
            Ship.transform.position += new Vector3(0, 0, 10000);

            Play("drag 540 1300");

            // The ship must be gone, and no line in the captured output may start with an
            // exception marker.
            Assert.Null(Ship);
            Assert.DoesNotContain(Output, line => line.StartsWith("[Exception]"));
        }

        [Fact]
        public void TheShipStopsAtACubeBesideIt()
        {
            StartRun();
            Play("drag 472 1300");
            // Its lane's cube of the first row is shot away; beside the ship, the next lane's cube stays.
            Assert.True(RunUntil(() => Ship.transform.position.z > 20.5f, 3f));
            // Exactly one cube must stand in the next lane (x 0.75) within half a unit of the
            // ship's z, so the sideways move below is blocked by it.
            Assert.Single(Object.FindObjectsOfType<TargetCube>(), c => Math.Abs(c.transform.position.x - 0.75f) < 0.1f
                && Math.Abs(c.transform.position.z - Ship.transform.position.z) < 0.5f);

            Play("drag 1080 1300", "drag 1080 1300");

            // The upper bound is 0.75 - 0.5 - 0.5 = -0.25, so the ship must halt short of the
            // cube's lane. The null check then shows the contact did not kill it.
            Assert.InRange(Ship.transform.position.x, -0.5f, 0.75f - 0.5f - 0.5f);
            Assert.NotNull(Ship);
        }

        [Fact]
        public void TheSecondChanceAcceptedPlaysTheAdAndRevivesTheShip()
        {
            StartRun();
            Die();
            // The offer object exists only while the second chance is on screen.
            Assert.NotNull(Named("SecondChance"));

            Play("click SecondChanceButton", "wait 0.5");
            // The captured ad output must report the rewarded placement as Finished before the
            // revive counts.
            Assert.Contains("[Ads] showing ad rewardedVideoSecondChance: Finished", Output);
            Assert.NotNull(Ship);
            // The dead ship's triple-shot controllers no longer listen for game events.
            var listeners = (System.Collections.IDictionary)typeof(MoreMountains.Tools.MMEventManager)
                .GetField("subscribersList", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
            // A destroyed Unity component compares equal to null while its reference stays in the
            // list. A TripleShotController that equals null is therefore one left over from the
            // dead ship.
            Assert.DoesNotContain(((System.Collections.IEnumerable)listeners[typeof(MoreMountains.Tools.MMGameEvent)]).Cast<object>(),
                listener => listener is TripleShotController controller && controller == null);
            // The revived ship waits for a new touch instead of moving at once.
            Assert.False(Ship.IsPlaying);

            Play("touch 540 1300", "wait 0.5");
            Assert.True(Ship.IsPlaying);
            Assert.Equal(GameState.Game, CurrentState);

            // Only one second chance a session: the next death goes to game over.
            Die();
            // After the second death no offer is made, and 2 s is enough for the state to become
            // GameOver.
            Play("wait 2");
            Assert.Equal(GameState.GameOver, CurrentState);
            Assert.Empty(Errors);
        }

        [Fact]
        public void TheSecondChanceSkippedGoesToGameOver()
        {
            Boot();
            // No StartRun here: the boot is followed straight by the death-and-skip helper.
            DieAndSkip();

            Assert.Equal(GameState.GameOver, CurrentState);
            // Skipping must not start any ad, rewarded or interstitial.
            Assert.DoesNotContain(Output, line => line.StartsWith("[Ads] showing"));
            Assert.Null(Named("SecondChance"));
        }

        [Fact]
        public void TheSecondChanceSkippedStopsItsTimer()
        {
            StartRun();
            // With the time scale at zero the track does not move, so only the widget's countdown
            // can act during the waits below.
            Time.timeScale = 0; // the run stands still while the widget counts in unscaled time
            // Reads the session's secondChanceMenu member by name so its Show can be called
            // directly with counting callbacks.
            var widget = (SecondChanceWidget)RulesTests.Get(Session, "secondChanceMenu");
            int skips = 0;
            // The first action (accept) does nothing; the second counts skips.
            widget.Show(() => { }, () => skips++);

            // The 6 s wait outlasts the countdown, so a timer still running after the click would
            // call the skip action a second time.
            Play("wait 0.1", "click SkipButton", "wait 6");

            Assert.Equal(1, skips);
        }

        [Fact]
        public void GameOverRegistersTheDeathAndTheDoubleScoreAddsTheScoreAgain()
        {
            StartRun();
            // Shoots in the second lane for 4 s to score, then moves to 352 toward a cube that
            // ends the run.
            Play("drag 472 1300", "wait 4", "drag 352 1300");
            Die();
            var score = Session.CurrentScore;
            Assert.True(score > 0);
            // Skipping the offer leads to game over, where the death and score are registered.
            Play("click SkipButton", "wait 1");

            // With fresh save data the first death makes the count 1, and the session score
            // becomes both the accumulated score and the high score.
            Assert.Equal(1, Data.DeathsCount);
            Assert.Equal(score, Data.AccumulatedScore);
            Assert.Equal(score, Data.HighScore);
            Assert.NotNull(Named("NewHighScoreLabel"));

            // 2.5 s covers the reward ad and the added-score display. Accumulated goes from score
            // to 2 × score; for a score of 7 that is 14, with the label showing "+14".
            Play("click DoubleScoreButton", "wait 2.5");
            Assert.Equal(2 * score, Data.AccumulatedScore);
            Assert.Equal("+" + 2 * score, Label("AddedScore"));
            // The button disappears after use, so the score can be doubled only once.
            Assert.Null(Named("DoubleScoreButton"));
        }

        [Theory]
        [InlineData(6, false, true)]   // deaths so far (the count read before this death registers): a multiple of N = 3 above N
        [InlineData(5, false, false)]  // not a multiple
        [InlineData(3, false, false)]  // N itself is left out
        [InlineData(6, true, false)]   // premium
        public void TheInterstitialShowsEveryNDeathsUnlessPremium(int deathsBefore, bool premium, bool shown)
        {
            Boot();
            // Set before the death, so the game-over code reads this count before it adds the new
            // death.
            Data.DeathsCount = deathsBefore;
            // With premium bought, no interstitial may appear even when the count qualifies.
            if (premium) DataPersistence.Instance.PurchasePremium();
            DieAndSkip();

            Assert.Equal(GameState.GameOver, CurrentState);
            Assert.Equal(shown, Output.Contains("[Ads] showing ad interstitialGameOver: Finished"));
        }

        [Fact]
        public void PlayAgainReloadsTheSceneAndAsksForAReview()
        {
            Boot();
            DieAndSkip();
            // Kept so the test can tell whether the scene was really reloaded.
            var oldLoader = Find<Loader>();

            Play("click PlayAgainButton", "wait 1.5");

            // Uses == null, not Assert.Null: a destroyed Unity object still has a reference, and
            // only Unity's == reports it as null.
            Assert.True(oldLoader == null);
            Assert.NotNull(Find<Loader>());
            Assert.Equal(GameState.Loadout, CurrentState);
            // The review prompt must appear in the captured output with its title, text and three
            // choices.
            Assert.Contains("[RateMyApp] Rate this game | If you enjoy playing, please take a moment to rate it. Thanks for your support!"
                + " | [Rate now] [Later] [No, thanks]", Output);
            // The death registered before the reload stays in the saved data.
            Assert.Equal(1, Data.DeathsCount);
            Assert.Empty(Errors);
        }

        [Fact]
        public void PowerUpsAppearAfterAnUpgradeAndTheirEffectEnds()
        {
            // The development build is needed for the debug menu used below.
            Boot(development: true);
            // 1000 points cover the first shot-power level, which powers the power-up chance.
            DataPersistence.Instance.SetAccumulatedScore(1000);
            Play("click UpgradesButton", "click ShotPowerButton", "click GreyVeil", "wait 1");
            Assert.Equal(1, Data.ShotPowerLevel);
            // Buying the level alone must not place any power-up yet.
            Assert.Empty(Object.FindObjectsOfType<PowerUp>());
            // The debug menu's triple damage keeps the ship alive on its way.
            Play("touch 540 1300", "drag 472 1300", "click DebugButton", "click TripleDamageButton", "click DebugButton");

            // Segments spawned from now on may hold one (the first lies ten seconds ahead).
            Assert.True(RunUntil(() => Find<PowerUp>() != null, 6f));
            var powerUp = Assert.IsType<SpeedShotPowerUp>(Find<PowerUp>());
            // Shortened so the effect's end can be seen within the 0.4 s wait below.
            powerUp.duration = 0.3f;
            // The speed multiplier before pickup is the base for both checks that follow.
            var speed = Ship.StatsManager.CurrentStats().SpeedMultiplierValue;
            float finger = 472;
            Assert.True(RunUntil(() =>
            {
                var dx = powerUp.transform.position.x - Ship.transform.position.x;
                // Each frame, if the ship is more than 0.1 off the power-up's x, the finger moves
                // 4 px toward it. Starting at 472 with dx = -0.8 gives 468, 464 and so on until
                // aligned.
                if (Math.Abs(dx) > 0.1f) Play("drag " + (finger += Math.Sign(dx) * 4) + " 1300");
                // The pickup hides its object, and that hidden object is the sign of collection.
                return !powerUp.objectToDeactivateAfterPickup.activeSelf;
            }, 12f));
            // A multiplier of 2 must read 3 while the power-up lasts, checked to three decimals.
            Assert.Equal(speed * 1.5f, Ship.StatsManager.CurrentStats().SpeedMultiplierValue, 3);

            // 0.4 s is longer than the 0.3 s duration, so the multiplier must be back at its base
            // value.
            Play("wait 0.4");
            Assert.Equal(speed, Ship.StatsManager.CurrentStats().SpeedMultiplierValue, 3);
            Assert.Empty(Errors);
        }

        [Fact]
        public void NoPowerUpsAppearWithoutAnUpgrade()
        {
            Boot();
            Play("wait 1", "touch 540 1300", "drag 472 1300");

            // Without an upgrade, no power-up may appear within 6 s of running.
            Assert.False(RunUntil(() => Find<PowerUp>() != null, 6f));
            Assert.NotNull(Ship); // the track kept spawning all along
        }

        [Fact]
        public void TheNavigatorSwitchesPushesAndPops()
        {
            // A bare navigator on a new object, apart from the scene's states.
            var navigator = new GameObject("Navigator").AddComponent<Navigator>();
            // One recording state for each of three names; each state logs its own Enter and Exit
            // calls.
            var states = new[] { GameState.Loadout, GameState.Game, GameState.GameOver }
                .Select(name => { var s = new GameObject(name.ToString()).AddComponent<RecordingState>(); s.Name = name; return s; })
                .ToList<State>();
            navigator.SetStates(states);
            // SetStates enters the first state in the list, with null as the previous state.
            Assert.Equal("Loadout<-none", Log(states[0]));

            // Push: Loadout exits to Game and Game enters from Loadout. Switch: Game exits to
            // GameOver, which enters from Game. Pop: GameOver exits and Loadout enters again from
            // GameOver.
            navigator.PushState(GameState.Game);
            navigator.SwitchState(GameState.GameOver);
            navigator.PopState();

            // The pop leaves Loadout on top, which shows that the switch replaced Game and not
            // Loadout.
            Assert.Equal(GameState.Loadout, navigator.topState.GetName());
            Assert.Equal("Loadout<-none Loadout->Game Loadout<-GameOver", Log(states[0]));
            Assert.Equal("Game<-Loadout Game->GameOver", Log(states[1]));
            Assert.Equal("GameOver<-Game GameOver->Loadout", Log(states[2]));
        }

        static string Log(State state) => string.Join(" ", ((RecordingState)state).Calls);

        /// <summary>
        /// Records "Name&lt;-previous" on Enter and "Name-&gt;next" on Exit, with "none" when there
        /// is no previous state; its Update does nothing.
        /// </summary>
        class RecordingState : State
        {
            public GameState Name;
            public readonly System.Collections.Generic.List<string> Calls = new System.Collections.Generic.List<string>();
            public override void Enter(State from) => Calls.Add(Name + "<-" + (from == null ? "none" : from.GetName().ToString()));
            public override void Exit(State to) => Calls.Add(Name + "->" + to.GetName());
            public override void Update() { }
            public override GameState GetName() => Name;
        }

        [Fact]
        public void UndergroundCubesRiseOnTheirSpawnersSegments()
        {
            Boot();
            // The nearest segment in z gets the new row.
            var segment = Object.FindObjectsOfType<TrackSegment>().OrderBy(s => s.transform.position.z).First();
            var spawner = ScriptableObject.CreateInstance<FullRowsSpawnerWithUndergroundCubes>();
            // A chance of 1 makes every spawn use underground cubes.
            spawner.Set("chance", 1f);
            // Shares the scene's cube pool, read by name from the Loader, so spawned cubes behave
            // like the track's own.
            spawner.TargetCubesPool = (GameObjectPool<TargetCube>)RulesTests.Get(Find<Loader>(), "targetCubesPool");

            // The two callbacks do nothing; ToList forces the whole row to spawn now.
            var cubes = ((_TheGame.Scripts.Tracks.ObstacleSpawner)spawner).Spawn(segment, 10, _ => { }, _ => { }).ToList();

            // All lanes but the safe one start 1.5 below the track, then rise to it.
            Assert.Equal(3, cubes.Count(c => c.transform.position.y < -1.4f));
            Play("wait 1.5");
            // After 1.5 s every cube in the row must stand at y 0, within 0.01.
            Assert.All(cubes, c => Assert.Equal(0f, c.transform.position.y, 0.01f));
        }

        [Fact]
        public void TheCameraWidensWhenTheTrackGainsLanes()
        {
            Boot();
            // Only segments spawned from now on get five lanes; the ones already built keep four.
            Session.GameParameters.CurrentStage.Value = 3; // five-lane segments from now on (as the debug menu sets it)
            Play("touch 540 1300", "drag 472 1300");
            var camera = Camera.main;
            var size = camera.orthographicSize;
            var start = camera.transform.localPosition;

            // The next cube destroyed once a wider segment is on the track widens the view by 5/4.
            Assert.True(RunUntil(() => camera.orthographicSize > size + 0.01f, 8f));
            Play("wait 2");
            // 2 s lets the change finish. The asserted +1.25 equals a 5/4 widening when the
            // starting size is 5.
            Assert.Equal(size + 1.25f, camera.orthographicSize, 2);
            Assert.Empty(Errors);

            // Game over takes the camera back to where the session began.
            Assert.True(RunUntil(() => Ship == null, 20f));
            Play("release", "wait 3", "click SkipButton", "wait 3");
            Assert.Equal(GameState.GameOver, CurrentState);
            // Compared with the local position saved before play; a distance under 0.01 counts as
            // returned.
            Assert.True(Vector3.Distance(start, camera.transform.localPosition) < 0.01f);
        }
    }
}
