/*
 * Checks that a fresh boot settles in the Loadout state without logged errors. It also checks
 * that, with no pinned seed, two separate launches make different first random draws.
 */
using Example;
using UnityEngine;
using Xunit;
using _TheGame.Scripts.StateMachine;

namespace Game.Tests
{
    public class BootTests : SceneTest
    {
        [Fact]
        public void BootsIntoTheMainMenu()
        {
            Boot();

            Assert.Equal(GameState.Loadout, CurrentState);
            Assert.Empty(Errors);
        }

        [Fact]
        public void EachLaunchSeedsItsOwnRandomSequence()
        {
            int FirstDrawAfterBoot()
            {
                SceneBuilder.Boot();
                EngineHost.PinnedSeed = null; // as on a device: the game's own seed counts
                EngineHost.Run(1f);
                return UnityEngine.Random.Range(0, int.MaxValue);
            }

            var first = FirstDrawAfterBoot();
            // Lets some wall-clock time pass so the two launches do not start back to back.
            System.Threading.Thread.Sleep(20);

            Assert.NotEqual(first, FirstDrawAfterBoot());
        }
    }
}
