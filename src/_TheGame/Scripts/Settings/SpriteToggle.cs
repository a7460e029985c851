/*
 * Shows one of two configured sprites on an image: the enabled sprite for true, the disabled one
 * for false.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = System.Object;

namespace _TheGame.Scripts.Settings
{
    public class SpriteToggle : MonoBehaviour
    {
        [SerializeField] private Sprite enabledSprite;
        [SerializeField] private Sprite disabledSprite;
        [SerializeField] private Image image;

        public void SetStatus(bool isEnabled)
        {
            image.sprite = isEnabled
                ? enabledSprite
                : disabledSprite;
        }
    }
}
