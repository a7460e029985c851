/*
 * Destroys its own GameObject time seconds after Start, waiting in a coroutine measured in scaled
 * game time.
 */
using UnityEngine;
using System.Collections;

namespace _TheGame.Scripts
{
    public class DestroyByTime : MonoBehaviour
    {
        public float time = 10.0f;

        // Use this for initialization
        void Start()
        {
            StartCoroutine(DestroyThis());
        }

        IEnumerator DestroyThis()
        {
            yield return new WaitForSeconds(time);

            Destroy(gameObject);
        }
    }
}
