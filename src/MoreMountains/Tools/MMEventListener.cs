/*
 * Typed event listener: implementers handle events of type T in OnMMEvent.
 */
namespace MoreMountains.Tools
{
    public interface MMEventListener<T> : MMEventListenerBase
    {
        void OnMMEvent(T eventType);
    }
}
