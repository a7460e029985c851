/*
 * Switches a target object on when a game event with a matching name arrives, and listens only
 * while this component is enabled.
 */
using MoreMountains.Tools;
using UnityEngine;

public class ActivateOnGameEvent : MonoBehaviour, MMEventListener<MMGameEvent>
{
    public string eventName;
    public GameObject gameObjectToActivate;

    #region MM Stuff
    private void OnEnable()
    {
        EventRegister.MMEventStartListening<MMGameEvent>(this);
    }

    private void OnDisable()
    {
        EventRegister.MMEventStopListening<MMGameEvent>(this);
    }

    public virtual void OnMMEvent(MMGameEvent gameEvent)
    {
        // The name match is exact and case-sensitive, and nothing here switches the target back
        // off.
        if (eventName == gameEvent.EventName)
        {
            gameObjectToActivate.SetActive(true);
        }
    }
    #endregion
}
