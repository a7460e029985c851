/*
 * Recolors a mesh by setting every vertex's first-channel U coordinate to the color value while
 * keeping V. Values fall into five buckets, 0 to 4, and the generated UV lists are cached in a
 * static dictionary shared by all instances.
 */
using System;
using System.Collections.Generic;
using _TheGame.Scripts.Pools;
using MoreMountains.Tools;
using UnityEngine;

namespace _TheGame.Scripts
{
    public class ColorChangerForTargetCubeByUV : ColorChanger
    {
        private static Dictionary<float, List<Vector2>> colorToUvs;
        private float lastColorIndexPoint;
        private const int materialIndex = 0;
        [SerializeField] public MeshFilter meshFilter;
        private Vector2 uvOffset = Vector2.zero;

        public ColorChangerForTargetCubeByUV(MeshFilter meshFilter)
        {
            var mesh = meshFilter.mesh;
            this.meshFilter = meshFilter;
            lastColorIndexPoint = -1;
            if (colorToUvs == null)
            {
                colorToUvs = new Dictionary<float, List<Vector2>>();
            }
        }

        protected override void SetToColorFromGradientTime(float colorPoint)
        {
            // For example, 0.6 gives floor(2.4) = 2, and 1.0 is the only value that lands in
            // bucket 4.
            float colorIndexPoint = Mathf.Floor(Mathf.Clamp01(colorPoint) * 4f);
            if (colorIndexPoint == lastColorIndexPoint)
            {
                return;
            }

            List<Vector2> uvsNews;
            
            // The first value seen for a bucket fixes its UVs. The cached list keeps that
            // colorPoint as U for later calls in the same bucket, and its length follows the mesh
            // as read at that time.
            if (!colorToUvs.TryGetValue(colorIndexPoint, out uvsNews))
            {
                List<Vector2> uvs = new List<Vector2>();
                Mesh mesh = meshFilter.sharedMesh;
                mesh.GetUVs(0, uvs);

                uvsNews = new List<Vector2>();
                uvs.ForEach(currentValue =>
                {
                    uvsNews.Add(new Vector2(colorPoint, currentValue.y));
                });
                colorToUvs.Add(colorIndexPoint,uvsNews);
            }

            meshFilter.sharedMesh.SetUVs(0, uvsNews);
            lastColorIndexPoint = colorIndexPoint;
        }
    }
}
