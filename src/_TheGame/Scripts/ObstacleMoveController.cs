/*
 * Adds a MoveFromTo component in Awake and passes movement requests to it, such as lowering the
 * object to Y = 0.
 */
using DG.Tweening;
using UnityEngine;

namespace _TheGame.Scripts
{
    public class ObstacleMoveController: MonoBehaviour
    {
        private MoveFromTo moverFromTo;
        void Awake()
        {
            moverFromTo = gameObject.AddComponent<MoveFromTo>();

        }

        /// <summary>
        /// moverFromTo is set only in Awake, so calls before it has run have no component to use.
        /// </summary>
        public void StartMoveToZero(float duration = 1f)
        {
            // Mover hasta Y=0 desde la posición actual en X
            moverFromTo.StartMovingY(targetY: 0f,  duration: duration);
        }

        void StartUpDownWave(int row)
        {
        }
    }
}
