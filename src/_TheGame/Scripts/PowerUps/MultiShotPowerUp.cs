/*
 * Multi-shot power-up in which only the most recently picked one controls triple shot. Picking a
 * new one stops the previous pickup's effect, and only the latest pickup sends the start and stop
 * events.
 */
using System;
using _TheGame.Scripts.Enums;
using MoreMountains.Tools;
using UnityEngine;

namespace _TheGame.Scripts.PowerUps
{
    public class MultiShotPowerUp : PowerUp {
	
        private static MultiShotPowerUp lastMultishotPickedUp;
        private const string NAME = "MultiShot";
		

        protected override void InstantiatePowerUpFX()
        {
            var previousPickup = lastMultishotPickedUp;
            // This is reassigned before the previous pickup is stopped, so that pickup no longer
            // counts as the latest and cannot send StopTripleShot.
            lastMultishotPickedUp = this;
            if (previousPickup != null)
            {
                previousPickup.StopEffect();
            }
			
            base.InstantiatePowerUpFX();
        }

        protected override void ApplyEffect()
        {	
            if (this.Equals(lastMultishotPickedUp))
            {
                MMEventManager.TriggerEvent(new MMGameEvent(GameEventTypes.StartTripleShot.ToString()));
            }
			
        }
		
        protected override void ReverseEffect()
        {	
            if (this.Equals(lastMultishotPickedUp))
            {
                MMEventManager.TriggerEvent(new MMGameEvent(GameEventTypes.StopTripleShot.ToString()));
            }
        }

        protected override string GetPowerUpName()
        {
            return NAME;
        }
    }
}
