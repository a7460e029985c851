// The MoreMountains Tools library's code, written here from how the game calls it.
using System;

namespace MoreMountains.Tools
{
    /// <summary>
    /// Marks a field to be shown but not edited in the inspector; it has no effect at run time.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class ReadOnlyAttribute : Attribute
    {
    }
}
