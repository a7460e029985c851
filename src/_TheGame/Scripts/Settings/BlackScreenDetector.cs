/*
 * Detects a black screen by rendering the main camera into an offscreen texture, sampling its rows
 * and counting pixels whose red, green and blue are all exactly 0. ScreenIsBlack emits a single
 * Unit only when at least 85% of the sampled pixels are black; otherwise it completes with no
 * value. The check runs once per subscription, after a 0.3 s wait and the end of a frame.
 */
using System;
using System.Collections;
using System.Linq;
using UniRx;
using UnityEngine;

namespace _TheGame.Scripts.Settings
{
    public static class BlackScreenDetector
    {
        private const float PercentageOfBlackPixelToForceLowQuality = .85f;

        public static IObservable<Unit> ScreenIsBlack()
        {
            return Observable.FromCoroutine<bool>((observer, _) => IsBlackScreen(observer))
                .Where(isBlack => isBlack)
                .AsUnitObservable();
        }

        private static IEnumerator IsBlackScreen(IObserver<bool> observer)
        {
            yield return new WaitForSeconds(.3f); // Es Necesario esperar un tiempo entre delay entre awake y aquí

            yield return new WaitForEndOfFrame();

            var texture = renderTextureFromCamera(Camera.main);

            var pointsToCheck = texture.height;
            var width = texture.width;

            // With pointsToCheck equal to the height, the step is 1, so a height of 1080 samples
            // every row.
            var pixelsForNextCheck = Mathf.FloorToInt(texture.height / pointsToCheck);
            var rowsToCheck = Enumerable.Range(1, pointsToCheck).Select(x => x * pixelsForNextCheck).ToArray();
            var totalPixelCount = rowsToCheck.Length * width;
            var blackPixelsCount = CountBlackPixels(texture, width, rowsToCheck, 0);
            UnityEngine.Object.Destroy(texture);

            // For example, 1,900,000 black pixels out of 2,073,600 sampled gives about 0.92, which
            // passes the 0.85 threshold.
            var blackPixelRatio = blackPixelsCount / (float)totalPixelCount;

            var isBlack = blackPixelRatio >= PercentageOfBlackPixelToForceLowQuality;

            Debug.Log("Detectados " + blackPixelRatio * 100 + "% BlackPixels of " + totalPixelCount);

            observer.OnNext(isBlack);
            observer.OnCompleted();
        }

        private static Texture2D renderTextureFromCamera(Camera camera)
        {
            var width = Screen.width;
            var height = Screen.height;

            var renderTexture = new RenderTexture(width, height, 24);

            // The camera draws into the render texture, and ReadPixels copies from whichever
            // render texture is active. Both are set before rendering and cleared afterwards so
            // the camera draws to the screen again.
            camera.targetTexture = renderTexture;
            RenderTexture.active = renderTexture;

            camera.Render();

            // RGB24 has no alpha channel, and no mipmaps are built.
            var texture = new Texture2D(width, height, TextureFormat.RGB24, false);
            texture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            texture.Apply(false);

            RenderTexture.active = null;
            camera.targetTexture = null;

            UnityEngine.Object.Destroy(renderTexture);

            return texture;
        }

        private static int CountBlackPixels(Texture2D texture, int width, int[] rowsToCheck, int blackPixelsCount)
        {
            foreach (var y in rowsToCheck)
            {
                for (var x = 0; x < width; x++)
                {
                    if (IsBlackPixel(texture, y, x)) blackPixelsCount++;
                }
            }

            return blackPixelsCount;
        }

        private static bool IsBlackPixel(Texture2D texture, int y, int x)
        {
            var pixel = texture.GetPixel(x, y);
            return pixel.r == 0 && pixel.g == 0 && pixel.b == 0;
        }
    }
}
