/*
 * Moves the object desplazamiento units along world Z once, at a constant rate, when it starts.
 */
using DG.Tweening;
using UnityEngine;

namespace _TheGame.Scripts
{
    public class MoverBy : MonoBehaviour
    {
        public float speed = 10f;
        public float desplazamiento = 10f;
        void Start()
        {
            Sequence sequence = DOTween.Sequence();
            // Duration ignores distance: speed 10 gives 5/10 = 0.5 seconds.
            sequence.Append(transform.DOMove(new Vector3(0, 0, desplazamiento), 5f/speed).SetRelative().SetEase(Ease.Linear));
            sequence.Play();
        }

        void Update()
        {
        }
    }
}
