// The MoreMountains Tools library's code, written here from how the game calls it.
namespace MoreMountains.Tools
{
    /// <summary>
    /// Common base of every MMEventListener, so listeners of any event type share one list type.
    /// </summary>
    public interface MMEventListenerBase
    {
    }
}
