/*
 * Enumerates two achievement kinds, Simple and Progress, for the MoreMountains tools.
 */
using UnityEngine;

namespace MoreMountains.Tools
{
    public enum AchievementTypes {Simple, Progress}
}
