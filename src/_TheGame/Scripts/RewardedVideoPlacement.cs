/*
 * Names the two rewarded video placements: second chance and double score.
 */
namespace _TheGame.Scripts
{
    public enum RewardedVideoPlacement
    {
        SecondChance,
        DoubleScore
    }
}
