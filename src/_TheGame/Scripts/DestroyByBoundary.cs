using UnityEngine;

namespace _TheGame.Scripts
{
    public class DestroyByBoundary : MonoBehaviour
    {
        /// <summary>
        /// Anything leaving the play-area trigger is removed.
        /// </summary>
        private void OnTriggerExit(Collider other)
        {
            //Destroy everything that leaves the trigger
            Destroy(other.gameObject);
        }
    }
}
