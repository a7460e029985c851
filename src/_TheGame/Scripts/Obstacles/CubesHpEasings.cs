/*
 * Serializable grid of hit point easings read as Rows[row].Lanes[lane], sized by LanesCount and
 * RowsCount.
 */
using System;
using UnityEngine;

namespace _TheGame.Scripts.Obstacles {
    [Serializable]
    public class CubesHpEasings {
        public int LanesCount;
        public int RowsCount;

        [Serializable]
        public struct RowData {
            public float[] Lanes;
        }

        public RowData[] Rows;

        /// <summary>
        /// Scans every cell and ignores values of zero or below; if no cell is positive, the result
        /// stays (positive infinity, negative infinity). Rows and each Lanes array must be at least
        /// RowsCount and LanesCount long.
        /// </summary>
        public Tuple<float, float> GetMinimumAndMaximum() {
            float minimum = float.PositiveInfinity;
            float maximum = float.NegativeInfinity;

            for (var lane = 0; lane < LanesCount; lane++) {
                for (var row = 0; row < RowsCount; row++) {
                    var easingHpValue = Rows[row].Lanes[lane];
                    if (easingHpValue <= 0)
                        continue;

                    if (minimum > easingHpValue)
                        minimum = easingHpValue;

                    if (maximum < easingHpValue)
                        maximum = easingHpValue;
                }
            }

            return Tuple.Create(minimum, maximum);
        }
    }
}
