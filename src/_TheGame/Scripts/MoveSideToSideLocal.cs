/*
 * Slides the object back and forth on its local X axis forever, starting from wherever it sits at
 * Start.
 */
using DG.Tweening;
using UnityEngine;

namespace _TheGame.Scripts
{
    public class MoveSideToSideLocal : MonoBehaviour
    {
        [SerializeField] private float duration = 1.5f;
        [SerializeField] private float moveXBy = 550;

        void Start()
        {
            // SetRelative makes moveXBy an offset, so 550 swings between start X and start X +
            // 550.
            transform.DOLocalMoveX(moveXBy, duration).SetEase(Ease.InOutSine).SetRelative().SetLoops(-1, LoopType.Yoyo);
        }

        void Update()
        {
        }
    }
}
