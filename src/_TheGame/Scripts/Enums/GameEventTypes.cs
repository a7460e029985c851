/*
 * Lists game event kinds, covering start, player destruction, triple shot, power-ups, high score
 * and restart.
 */
namespace _TheGame.Scripts.Enums
{
    public enum GameEventTypes
    {
        StartPlaying,
        PlayerDestoyed,
        StartTripleShot,
        StopTripleShot,
        DestroyPlayer,
        PickUpPowerUp,
        NewHighScore,
        StartPlayingSecondChance,
        RestartGame
    }
}
