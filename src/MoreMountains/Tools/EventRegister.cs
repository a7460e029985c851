// The MoreMountains Tools library's code, written here from how the game calls it.
namespace MoreMountains.Tools
{
    /// <summary>
    /// Lets a listener subscribe itself with this.MMEventStartListening() and leave with
    /// this.MMEventStopListening().
    /// </summary>
    public static class EventRegister
    {
        public static void MMEventStartListening<MMEvent>(this MMEventListener<MMEvent> caller)
        {
            MMEventManager.AddListener<MMEvent>(caller);
        }

        public static void MMEventStopListening<MMEvent>(this MMEventListener<MMEvent> caller)
        {
            MMEventManager.RemoveListener<MMEvent>(caller);
        }
    }
}
