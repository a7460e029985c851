/*
 * Fades an image's alpha with DOTween: FadeIn tweens it to 1 and FadeOut to 0 over the given
 * seconds, while BecomeInvisible sets it to 0 at once and keeps the colour.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace _TheGame.Scripts.Settings
{
    public class ImageFader : MonoBehaviour
    {
        [SerializeField] private Image image;

        public void FadeIn(float duration)
        {
            DOTween.ToAlpha(() => image.color, x => image.color = x, 1, duration);
        }

        public void FadeOut(float duration)
        {
            DOTween.ToAlpha(() => image.color, x => image.color = x, 0, duration);
        }

        public void BecomeInvisible()
        {
            image.color = new Color(image.color.r, image.color.g, image.color.b, 0);
        }
    }
}
