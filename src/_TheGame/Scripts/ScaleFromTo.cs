/*
 * Snaps the scale to scaleFrom, then eases to scaleTo over duration; with loop set it goes back
 * and forth forever, otherwise it plays once.
 */
using DG.Tweening;
using UnityEngine;

namespace _TheGame.Scripts
{
    public class ScaleFromTo : MonoBehaviour
    {
        public float duration = 1.5f;
        public bool loop;

        [SerializeField] private Vector3 scaleFrom;
        [SerializeField] private Vector3 scaleTo;


        private void Start()
        {
            transform.localScale = scaleFrom;
            transform.DOScale(scaleTo, duration).SetEase(Ease.InOutCubic).SetLoops(loop ? -1 : 0, LoopType.Yoyo);
        }

        private void Update()
        {
        }
    }
}
