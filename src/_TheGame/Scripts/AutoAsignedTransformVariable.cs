/*
 * In Awake, writes this object's transform into the shared TransformVariable asset, so other
 * scripts can read it from their Start onward.
 */
using UnityEngine;

namespace _TheGame.Scripts
{
    public class AutoAsignedTransformVariable : MonoBehaviour
    {
        [SerializeField] 
        TransformVariable transformVariable;

        void Awake()
        {
            transformVariable.Value = transform;
        }

        void Start()
        {
            
        }

    }
}
