using DG.Tweening;
using UnityEngine;

namespace _TheGame.Scripts
{
    public class ScrollRepeate : MonoBehaviour
    {
        public Vector3 moveBy;
        public float duration;
        public int repeat = -1;
        public bool incremental;

        private void Start()
        {
            var sequence = DOTween.Sequence();
            // Relative move with Restart loops jumps back to the start each cycle, Incremental
            // loops go on from the end; -1 repeats forever.
            sequence
                .Append(transform.DOMove(moveBy, duration, false).SetRelative().SetEase(Ease.Linear))
                .SetLoops(repeat, incremental ? LoopType.Incremental : LoopType.Restart)
                .Play();
        }

        private void Update()
        {
        }
    }
}
