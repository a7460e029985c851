/*
 * Holds fixed pixel dimensions and safe-area insets for one screen size and matches Screen against
 * it. Orientation is fixed to portrait, so IsIphoneX only compares width 1125 and height 2436.
 */
using UnityEngine;

namespace _TheGame.Scripts.Utils.IPhoneX
{
    public static class IPhoneXUtils
    {
        public const int Width = 1125;
        public const int Height = 2436;

        public const int TopSafeAreaHeight = 120;
        public const int BottomSafeAreaHeight = 50;

        public const int SafeTop = TopSafeAreaHeight;
        /// <summary>
        /// 2436 − 120 − 50 = 2266 pixels of usable height.
        /// </summary>
        public const int SafeHeight = Height - TopSafeAreaHeight - BottomSafeAreaHeight;

        public static bool IsIphoneX()
        {
            return (IsOrientationPortrait() && Screen.width == Width && Screen.height == Height) ||
                   (IsOrientationLandscape() && Screen.height == Width && Screen.width == Height);
        }

        public static bool IsOrientationLandscape()
        {
            return false;
        }

        public static bool IsOrientationPortrait()
        {
            return true;
        }
        
    }
}
