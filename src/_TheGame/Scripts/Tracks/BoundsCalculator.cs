/*
 * Contract for an object that supplies a Unity Bounds value through GetBounds.
 */
using _TheGame.Scripts;
using UnityEngine;

namespace _TheGame.Scripts.Tracks
{
    public interface BoundsCalculator
    {
        Bounds GetBounds();
    }
}
