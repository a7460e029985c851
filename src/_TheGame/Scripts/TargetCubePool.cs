/*
 * A UniRx object pool whose new instances are copies of one TargetCube prefab, placed under a
 * given parent Transform to keep the hierarchy grouped.
 */
using UniRx.Toolkit;
using UnityEngine;

namespace _TheGame.Scripts
{
    public class TargetCubePool : ObjectPool<TargetCube> {
        private readonly TargetCube prefab;
        private readonly Transform hierarchyParent;

        public TargetCubePool(TargetCube prefab, Transform hierarchyParent) {
            this.prefab = prefab;
            this.hierarchyParent = hierarchyParent;
        }
        
        protected override TargetCube CreateInstance() {
            var cube = GameObject.Instantiate(prefab);
            cube.transform.SetParent(hierarchyParent);
            return cube;
        }
    }
}
