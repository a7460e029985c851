/*
 * Spins the object forever, adding (rotateX, rotateY, rotateZ) every duration seconds at constant
 * speed, with each loop continuing from where the last one ended.
 */
using DG.Tweening;
using UnityEngine;

namespace _TheGame.Scripts
{
    public class Rotator : MonoBehaviour
    {
        public float duration = 2;
        public float rotateX;
        public float rotateY;
        public float rotateZ;

        private void Start()
        {
            transform.DORotate(new Vector3(rotateX, rotateY, rotateZ), duration).SetRelative().SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental).Play();
        }

        private void Update()
        {
        }
    }
}
