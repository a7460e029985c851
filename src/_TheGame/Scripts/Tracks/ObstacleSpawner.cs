/*
 * Spawns target cubes on a track segment from an assigned pool, taking a safe-path maximum HP and
 * two callbacks.
 */
using System;
using System.Collections.Generic;
using _TheGame.Scripts.Pools;
using UnityEngine;

namespace _TheGame.Scripts.Tracks
{
    public interface ObstacleSpawner
    {
        GameObjectPool<TargetCube> TargetCubesPool { set;  }
        IEnumerable<TargetCube> Spawn(TrackSegment segment, int safePathMaxHp, Action<int> hitTarget, Action<string> onPlayerCollision);
    }
}
