/*
 * Returns any "PowerUP"-tagged collider that enters this trigger to its pool. Such objects need a
 * PoolReturnable component, or GetComponent yields null.
 */
using _TheGame.Scripts.Pools;
using UnityEngine;

namespace _TheGame.Scripts
{
    public class CollectablesPoolReturnableCollider : MonoBehaviour
    {
        const string POWER_UP_TAG = "PowerUP";
        void OnTriggerEnter(Collider other) 
        {
            if (other.CompareTag(POWER_UP_TAG))
            {
                other.gameObject.GetComponent<PoolReturnable>().ReturnToPool();
            }
        }
    }
}
