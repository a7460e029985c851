/*
 * Starts the inherited auto-shooting on the StartTripleShot game event and stops it on
 * StopTripleShot, ignoring all other events.
 */
using _TheGame.Scripts.Enums;
using MoreMountains.Tools;

namespace _TheGame.Scripts
{
    public class TripleShotController : AutoShooter, MMEventListener<MMGameEvent>
    {
        private void Awake()
        {
            // Paired with the unregistration in OnDestroy, so a destroyed controller is no longer
            // called.
            this.MMEventStartListening();
        }

        private void OnDestroy()
        {
            this.MMEventStopListening();
        }

        public virtual void OnMMEvent(MMGameEvent gameEvent)
        {
            switch (gameEvent.EventName.GameEventByName())
            {
                case GameEventTypes.StartTripleShot:
                    StartShooting();
                    break;
                
                case GameEventTypes.StopTripleShot:
                    StopShooting();
                    break;
            }
        }
    }
}
