/*
 * Formats integers as compact K and M strings and drives animated score labels. The label helpers
 * find or add a ScoreCounter on the label's GameObject and let it count to the new value. At each
 * step the text is rebuilt with string.Format, putting the formatted number in {0}. InitScore
 * seeds that same counter so the next count starts from a known value.
 */
using System;
using TMPro;
using UnityEngine;

namespace _TheGame.Scripts.Utils
{
    public static class ScoreUtil
    {

        /// <summary>
        /// Values under 10,000 show in full. Up to 999,999 they show as thousands with at most two
        /// decimals, and above that, or where the thousands would round to 1000, as millions.
        /// Example: 12,340 becomes "12.34K", 999,999 "1M" and 1,500,000 "1.5M".
        /// </summary>
        public static string FormatNumber(this int num)
        {
            return FormatNumber(num, 10 * 1000, "0.##");
        }

        private static string FormatNumber(int num, int minToConvert, string format)
        {
            String numStr;
            if (num >= 1000000 || (num / 1000.0).ToString(format) == "1000")
            {
                numStr = (num / 1000000.0).ToString(format) + "M";
            }
            else if (num >= minToConvert)
            {
                numStr = (num / 1000.0).ToString(format) + "K";
            }
            else
            {
                // The "#" format turns zero into an empty string, which trimRightZeros maps back
                // to "0".
                return trimRightZeros(num.ToString("#"));
            }

            return trimRightZeros(numStr);
        }

        public static string FormatNumber(long num)
        {
            // The int cast truncates, so longs beyond int range wrap before formatting.
            return FormatNumber((int)num);
        }

        private static string trimRightZeros(String number)
        {
            if (number.Equals(string.Empty))
            {
                return "0";
            }
            // Only strings with a decimal point lose trailing zeros, so a whole value like "4200"
            // keeps its zeros.
            return number.Contains(".") ? number.TrimEnd('0').TrimEnd('.') : number;
        }


        /// <summary>
        /// Switches to K from 1,000 with one decimal. 4,200 gives "4.2K" here, where FormatNumber
        /// gives "4200".
        /// </summary>
        public static string ShortFormatNumber(int num)
        {
            return FormatNumber(num, 1000, "0.#");
        }

        public static string ShortFormatNumber(long num)
        {
            return ShortFormatNumber((int)num);
        }

        public static ScoreCounter GetOrCreateScoreCounter(GameObject labelToUpdate)
        {
            ScoreCounter scoreCounter;
            // Reuses an existing counter, so a new update on the same label cancels the running
            // count instead of running alongside it.
            if ((scoreCounter = labelToUpdate.GetComponent<ScoreCounter>()) == null)
            {
                scoreCounter = labelToUpdate.gameObject.AddComponent<ScoreCounter>();
            }

            return scoreCounter;
        }

        public static void UpdateLabelWithCounter(TextMeshProUGUI labelToUpdate, int newScore, string pattern)
        {
            var scoreCounter = GetOrCreateScoreCounter(labelToUpdate.gameObject);
            scoreCounter.CountTo(newScore, score => { labelToUpdate.text = string.Format(pattern, FormatNumber(score)); });
        }
        
        public static void UpdateLabelWithShortFormatCounter(TextMeshProUGUI labelToUpdate, int newScore, string pattern)
        {
            var scoreCounter = GetOrCreateScoreCounter(labelToUpdate.gameObject);
            scoreCounter.CountTo(newScore, score => { labelToUpdate.text = string.Format(pattern, ShortFormatNumber(score)); });
        }

        public static ScoreCounter InitScore(GameObject label, int score)
        {
            ScoreCounter scoreCounter = GetOrCreateScoreCounter(label);
            scoreCounter.InitScore(score);

            return scoreCounter;
        }
    }
}
