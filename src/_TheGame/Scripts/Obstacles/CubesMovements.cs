/*
 * Serializable grid of per-cell float values read as Rows[row].Lanes[lane], sized by LanesCount
 * and RowsCount.
 */
using System;
using UnityEngine;

namespace _TheGame.Scripts.Obstacles {
    [Serializable]
    public class CubesMovements {
        public int LanesCount;
        public int RowsCount;

        [Serializable]
        public struct RowData {
            public float[] Lanes;
        }

        public RowData[] Rows;
    }
}
