// The MoreMountains Tools library's code, written here from how the game calls it.
using UnityEngine;

namespace MoreMountains.Tools
{
    /// <summary>
    /// Marks a field to be shown but not edited in the inspector; it has no effect at run time.
    /// </summary>
    public class ReadOnlyAttribute : PropertyAttribute
    {
    }
}
