/*
 * Sets every collected system's start color from the Color gradient just before the base
 * PlayEffect positions and starts them.
 */
using System.Linq;
using UnityEngine;

namespace _TheGame.Scripts.FX
{
    public class ParticlesFxWithColorGradient : ParticlesFx
    {
        public Gradient Color;

        public override void PlayEffect(Vector3 position)
        {
            ParticleSystems.ToList().ForEach(ps => {
                var main = ps.main;
                main.startColor = new ParticleSystem.MinMaxGradient(Color);
            });
            base.PlayEffect(position);
        }
    }
}
