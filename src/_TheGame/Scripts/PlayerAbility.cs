/*
 * An ability maps player stats to new player stats through Apply.
 */
namespace _TheGame.Scripts
{
    public interface PlayerAbility
    {
        PlayerStats Apply(PlayerStats playerStats);
    }
}
