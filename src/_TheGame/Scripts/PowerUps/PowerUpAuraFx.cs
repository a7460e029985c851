/*
 * Combines the aura particles with a blink effect on their first particle system. Being parented
 * to the player marks the aura as playing, so PlayEffect first stops a running aura and then
 * attaches and restarts it, while StopEffect detaches it before stopping.
 */
using _TheGame.Scripts.FX;
using UnityEngine;

namespace _TheGame.Scripts.PowerUps
{
    public class PowerUpAuraFx : ComposedPlayableEffect
    {
        private readonly PlayerVariable player;
        private readonly ParticlesFx powerUpFx;

        public PowerUpAuraFx(PlayerVariable player, ParticlesFx powerUpFx, float timeToBlink)
        {
            this.player = player;
            this.powerUpFx = powerUpFx;

            AddEffect(powerUpFx, true);

            // The aura must have at least one particle system.
            var particlesBlinkEffect = new ParticlesBlinkEffect(powerUpFx.ParticleSystems[0], timeToBlink);
            AddEffect(particlesBlinkEffect);
        }

        public override void PlayEffect(Vector3 position)
        {
            if (IsPlaying())
            {
                StopEffect();
            }

            powerUpFx.transform.parent = player.Value.transform;
            base.PlayEffect(position);
        }

        private bool IsPlaying()
        {
            return powerUpFx.transform.parent != null;
        }

        public override void StopEffect()
        {
            powerUpFx.transform.parent = null;
            base.StopEffect();
        }
    }
}
