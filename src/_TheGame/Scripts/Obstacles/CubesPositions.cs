/*
 * Serializable grid of per-cell integer cube counts read as Rows[row].Lanes[lane].
 */
using System;
using UnityEngine;

namespace _TheGame.Scripts.Obstacles {
    [Serializable]
    public class CubesPositions {
        public int LanesCount;
        public int RowsCount;

        [Serializable]
        public struct RowData {
            public int[] Lanes;
        }

        public RowData[] Rows;

        /// <summary>
        /// Adds up each lane's values over the first RowsCount rows, e.g. lane values 1, 0 and 2
        /// give 3.
        /// </summary>
        public int[] NumberOfCubesInLanes() {
            var cubesPerLane = new int[LanesCount];
            for (int lane = 0; lane < LanesCount; lane++)
                for (int row = 0; row < RowsCount; row++)
                    cubesPerLane[lane] += Rows[row].Lanes[lane];
            return cubesPerLane;
        }
    }
}
