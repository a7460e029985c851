/*
 * Deactivates anything entering this trigger. For a Shot, that signals its return to the pool.
 */
using UnityEngine;

namespace _TheGame.Scripts
{
    public class ShotsDestroyerCollider : MonoBehaviour
    {
        private void OnTriggerEnter(Collider other)
        {
            other.gameObject.SetActive(false);
        }
    }
}
