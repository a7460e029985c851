/*
 * Enumerates the three game states: game over, in game and loadout.
 */
namespace _TheGame.Scripts.StateMachine
{
    public enum GameState
    {
        GameOver,
        Game,
        Loadout
    }
}
