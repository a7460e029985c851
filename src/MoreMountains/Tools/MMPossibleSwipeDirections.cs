/*
 * Enumerates the four swipe directions: up, down, left and right.
 */
using UnityEngine;

namespace MoreMountains.Tools
{
    public enum MMPossibleSwipeDirections
    {
        Up,
        Down,
        Left,
        Right
    }
}
