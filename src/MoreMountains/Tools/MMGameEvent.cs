// The MoreMountains Tools library's code, written here from how the game calls it.
namespace MoreMountains.Tools
{
    /// <summary>
    /// A game event identified only by its name.
    /// </summary>
    public struct MMGameEvent
    {
        public string EventName;

        public MMGameEvent(string newName)
        {
            EventName = newName;
        }
    }
}
