/*
 * Reports the build environment. Production just means not a debug build, and the platform checks
 * return fixed values, Android true and iOS false, without probing the device.
 */
using UnityEngine;

namespace _TheGame.Scripts.Utils
{
    public static class ApplicationEnvironment
    {
        public static bool IsProduction()
        {
            return !IsDevelopment();
        }

        public static bool IsDevelopment()
        {
            return Debug.isDebugBuild;
        }

        public static bool IsIos()
        {
            return false;
        }

        public static bool IsAndroid()
        {
            return true;
        }
    }
}
