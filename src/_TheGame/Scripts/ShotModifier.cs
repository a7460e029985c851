/*
 * Contract for anything that alters a Shot passed to Apply.
 */
using UnityEngine;

namespace _TheGame.Scripts
{
    public interface ShotModifier
    {
        void Apply(Shot shot);
    }
}
