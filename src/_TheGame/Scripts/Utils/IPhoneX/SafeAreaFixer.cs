/*
 * Shrinks a RectTransform stretched over its parent to the safe area of the single screen size
 * IPhoneXUtils recognises. Awake computes normalised anchors once. Start applies them only when
 * the safe rect differs from the full screen and the anchors are exactly (0,0) and (1,1). On any
 * other screen, or with other anchors, the transform is left unchanged.
 */
using UnityEngine;

namespace _TheGame.Scripts.Utils.IPhoneX
{
    [RequireComponent(typeof(RectTransform))]
    public class SafeAreaFixer : MonoBehaviour
    {
        public bool IgnoreSafeAreaBottom = false;
        public bool IgnoreSafeAreaTop = false;

        private RectTransform rectTransform;

        bool initialized = false;
        Rect screenRect;
        Rect safeScreenRect;

        Vector2 safeAreaAnchorMin;

        Vector2 safeAreaAnchorMax;

        public void Awake()
        {
            rectTransform = GetComponent<RectTransform>();
            Init();
        }

        public void Start()
        {
            if (screenRect != safeScreenRect && IsFillParent())
            {
                rectTransform.anchorMin = safeAreaAnchorMin;
                rectTransform.anchorMax = safeAreaAnchorMax;
            }
        }

        private bool IsFillParent()
        {
            return rectTransform.anchorMin == Vector2.zero &&
                   rectTransform.anchorMax == Vector2.one;
        }

        void Init()
        {
            // Makes repeat calls no-ops, so the screen size is sampled only once.
            if (initialized)
            {
                return;
            }

            initialized = true;

            screenRect = new Rect(0, 0, Screen.width, Screen.height);

            safeScreenRect = screenRect;

            if (IPhoneXUtils.IsIphoneX())
            {
                if (IPhoneXUtils.IsOrientationPortrait())
                {
                    safeScreenRect = new Rect(
                        0,
                        IPhoneXUtils.TopSafeAreaHeight,
                        Screen.width,
                        IPhoneXUtils.SafeHeight);
                }
                else
                {
                    safeScreenRect = new Rect(
                        IPhoneXUtils.TopSafeAreaHeight,
                        0,
                        IPhoneXUtils.SafeHeight,
                        Screen.height
                    );
                }
            }


            // Turns the safe rect into 0–1 fractions of the screen. In portrait, min.y = 120 /
            // 2436 ≈ 0.049 and max.y = 2386 / 2436 ≈ 0.979.
            Vector2 min = safeScreenRect.position;
            Vector2 max = safeScreenRect.position + safeScreenRect.size;
            min.x /= screenRect.width;
            min.y /= screenRect.height;
            max.x /= screenRect.width;
            max.y /= screenRect.height;

            // Here y still counts down from the top, so max.y = 1 is the screen's bottom edge and
            // min.y = 0 its top.
            if (IgnoreSafeAreaBottom)
            {
                max.y = 1;
            }

            if (IgnoreSafeAreaTop)
            {
                min.y = 0;
            }

            // Anchors count up from the bottom, so the values swap and flip. With the example,
            // anchorMin.y = 1 − 0.979 ≈ 0.021 and anchorMax.y = 1 − 0.049 ≈ 0.951.
            var tempMinY = min.y;
            min.y = max.y;
            max.y = tempMinY;

            min.y = 1 - min.y;
            max.y = 1 - max.y;

            safeAreaAnchorMin = min;
            safeAreaAnchorMax = max;
        }
    }
}
