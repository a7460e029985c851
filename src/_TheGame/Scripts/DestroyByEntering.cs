/*
 * Destroys any object entering this trigger unless it is on the Ground layer or its tag matches
 * one of IgnoreTags.
 */
using UnityEngine;

namespace _TheGame.Scripts
{
    public class DestroyByEntering : MonoBehaviour
    {
        private const string GROUND_LAYER = "Ground";
        private const string CUBE_TAG = "Cube";
        public string[] IgnoreTags;

        private void OnTriggerEnter(Collider other)
        {
            if (other.gameObject.layer == LayerMask.NameToLayer(GROUND_LAYER))
            {
                return;
            }

            // other.CompareTag serves as the predicate, so each ignored tag is tested against the
            // entering object.
            if (!System.Array.Exists(IgnoreTags, other.CompareTag))
            {
                Destroy(other.gameObject);
            }
        }
    }
}
