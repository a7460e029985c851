/*
 * Moves the object back and forth between two world X limits when asked, and keeps the tween so it
 * can be killed on disable.
 */
using DG.Tweening;
using UnityEngine;

namespace _TheGame.Scripts
{
    public class MoverBetweenLimits : MonoBehaviour
    {
        private Tween sequence;

        public void StartMoving(float minX,float maxX, float duration, float startTime = 0)
        {
            // Snaps to minX first, because the tween runs from the current X to maxX.
            transform.position = new Vector3(minX,transform.position.y,transform.position.z);
            
            
            sequence = transform
                .DOMoveX(maxX, duration)
                .SetEase(Ease.InOutSine) 
                .SetLoops(-1, LoopType.Yoyo);
            sequence.Play();
            // Jumps into the looping timeline: with duration 1, startTime 0.5 starts halfway
            // toward maxX.
            sequence.fullPosition = startTime;
        }
        private void OnDisable()
        {
            if(sequence == null) return;
            // Detener animaciones de DOTween
            sequence.Kill();
        }
    }
}
