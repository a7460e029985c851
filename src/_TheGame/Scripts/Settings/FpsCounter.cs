/*
 * Measures frame rate over windows of at least 0.3 seconds and shows it in a Text on the same
 * object, if there is one. For example, 20 frames in 0.32 s gives 62, truncated by the int cast.
 */
using UnityEngine;
using UnityEngine.UI;

namespace _TheGame.Scripts.Settings
{
    public class FpsCounter : MonoBehaviour
    {
        /// <summary>
        /// Also sets the pace of QualityAutoConfigurer's checks.
        /// </summary>
        public const float UpdateRate = 0.3f;

        public int FramesPerSecond;

        private int frameCount;
        private float deltaTime;

        private Text text;

        private void Start()
        {
            text = GetComponent<Text>();
        }

        private void Update()
        {
            frameCount++;
            deltaTime += Time.deltaTime;

            if (deltaTime < UpdateRate) return;

            FramesPerSecond = (int) (frameCount / deltaTime);

            frameCount = 0;
            // The overshoot's frame was counted in this window, so its time is not carried over.
            deltaTime = 0;

            if (text != null)
            {
                text.text = FramesPerSecond.ToString();
            }
        }
    }
}
