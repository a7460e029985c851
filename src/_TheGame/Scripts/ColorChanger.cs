/*
 * Picks one of several meshes from a value between 0 and 1. ColorChanger exposes SetColor, and
 * ColorChangerByMeshes splits the range into equal buckets, one per mesh, swapping the filter's
 * shared mesh only when the bucket changes.
 */
using System;
using System.Collections.Generic;
using _TheGame.Scripts.Pools;
using MoreMountains.Tools;
using UnityEngine;

namespace _TheGame.Scripts
{
    public abstract class ColorChanger
    {
        protected abstract void SetToColorFromGradientTime(float time);

        public void SetColor(float time)
        {
            SetToColorFromGradientTime(time);
        }

        protected ColorChanger()
        {
        }
    }
    
    public class ColorChangerByMeshes : ColorChanger
    {
        private Dictionary<float, Mesh> colorToMesh;

        private float lastColorIndexPoint;
        private int colorsCount;
        private MeshFilter meshFilter;

        public ColorChangerByMeshes(MeshFilter meshFilter, Mesh[] colorMeshes)
        {
            this.meshFilter = meshFilter;
            colorsCount = colorMeshes.Length;
            lastColorIndexPoint = -1;
            colorToMesh = new Dictionary<float, Mesh>();
            for (var meshNumber = 0; meshNumber < colorsCount; meshNumber++)
            {
                // Keys are the float indices 0, 1, 2 and so on, so they match the floored bucket
                // values computed later.
                colorToMesh.Add(meshNumber,colorMeshes[meshNumber]);
            }
        }

        protected override void SetToColorFromGradientTime(float colorPoint)
        {
            // Input is clamped first. With 4 meshes, 0.6 gives floor(2.4) = 2, and 1.0 gives 4,
            // capped to 3. With no meshes the index is −1, which equals the initial last value, so
            // nothing happens.
            float colorIndexPoint = Mathf.Min(colorsCount - 1,Mathf.Floor(Mathf.Clamp01(colorPoint) * colorsCount));
            if (colorIndexPoint == lastColorIndexPoint)
            {
                return;
            }

            if (colorToMesh.TryGetValue(colorIndexPoint, out var newMesh))
            {
                meshFilter.sharedMesh = newMesh;

                lastColorIndexPoint = colorIndexPoint;
            }
            else
            {
                throw new Exception("QUE onda?? no debería pasar esto " + colorIndexPoint);
            }
        }
    }
}
