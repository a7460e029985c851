/*
 * Destroys its GameObject once the particle system's main duration has elapsed. When no system is
 * assigned, it uses the ParticleSystem on the same object.
 */
using System.Collections;
using UnityEngine;

namespace _TheGame.Scripts
{
    public class DestroyParticles : MonoBehaviour
    {
        public ParticleSystem particleSystemTarget;

        // Use this for initialization
        IEnumerator Start()
        {
            if (particleSystemTarget == null)
            {
                particleSystemTarget = GetComponent<ParticleSystem>();
            }

            yield return new WaitForSeconds(particleSystemTarget.main.duration);

            Destroy(gameObject);
        }
    }
}
