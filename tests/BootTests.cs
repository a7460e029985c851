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
    }
}
