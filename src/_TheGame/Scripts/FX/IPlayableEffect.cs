/*
 * Effect contract: play at a world position, stop, and observe finishing as bools.
 */
using System;
using UnityEngine;

namespace _TheGame.Scripts.FX
{
    public interface IPlayableEffect
    {
        void PlayEffect(Vector3 worldPosition);
        void StopEffect();
        IObservable<bool> FinishedPlaying();
    }
}
