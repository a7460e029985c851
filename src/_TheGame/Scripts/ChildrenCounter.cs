/*
 * Once per second, copies the transform's child count into a serialized field.
 */
using UnityEngine;

namespace _TheGame.Scripts
{
    public class ChildrenCounter : MonoBehaviour
    {
        [SerializeField]
        private int childrenCount = default;

        private float deltaTime = 0;
        private const float TimeBetweenChecks = 1f;

        private void Update()
        {
            deltaTime += Time.deltaTime;

            if (deltaTime < TimeBetweenChecks)
            {
                return;
            }

            childrenCount = transform.childCount;

            // Subtracting keeps the leftover time (for example, 1.02 s becomes 0.02 s), so checks
            // stay on a one-second cadence.
            deltaTime -= TimeBetweenChecks;
        }
    }
}
