using DG.Tweening;
using UnityEngine;

namespace _TheGame.Scripts
{
    /// <summary>
    /// Moves its object vertically with a tween; x and z stay where they are.
    /// </summary>
    public class MoveFromTo : MonoBehaviour
    {
        /// <summary>
        /// Starts from the current height and reaches targetY after duration seconds.
        /// </summary>
        public void StartMovingY(float targetY, float duration)
        {
            transform.DOMoveY(targetY, duration);
        }
    }
}
