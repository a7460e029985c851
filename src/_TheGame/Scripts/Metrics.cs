// Stand-in for the analytics service: each event is reported to the log with its arguments.
using _TheGame.Scripts.CameraScripts;
using UnityEngine;

namespace _TheGame.Scripts
{
    /// <summary>
    /// One method per analytics event the game sends.
    /// </summary>
    public static class Metrics
    {
        /// <summary>
        /// Reports the player's profile as one event with seven values in a fixed key order;
        /// premium is written as True or False, the way C# formats a bool.
        /// </summary>
        public static void SetUserProperties(bool premiumPurchased, int accumulatedScore, int shotPowerLevel,
            int shotSpeedLevel, int deathsCount, int graphicsQuality, string applicationVersion)
        {
            // Each interpolated piece but the last ends in a space, so the joined pairs stay
            // apart, e.g. premium=False accumulatedScore=120 shotPowerLevel=2 shotSpeedLevel=1 and
            // so on.
            Report("SetUserProperties", $"premium={premiumPurchased} accumulatedScore={accumulatedScore} " +
                                        $"shotPowerLevel={shotPowerLevel} shotSpeedLevel={shotSpeedLevel} " +
                                        $"deaths={deathsCount} graphicsQuality={graphicsQuality} version={applicationVersion}");
        }

        public static void SetQuality(int qualityTier, QualityReferral referral)
        {
            // The referral enum is written by its member name, or as its number if the value has
            // no named member.
            Report("SetQuality", $"tier={qualityTier} referral={referral}");
        }

        public static void StartGame()
        {
            Report("StartGame");
        }

        public static void PlayerDestroyed(string obstacleIdentifier)
        {
            // A null identifier is interpolated as empty text, giving obstacle= with nothing after
            // it.
            Report("PlayerDestroyed", $"obstacle={obstacleIdentifier}");
        }

        public static void PresentSecondChance()
        {
            Report("PresentSecondChance");
        }

        public static void UseSecondChance()
        {
            Report("UseSecondChance");
        }

        public static void ShowedAdForSecondChance()
        {
            Report("ShowedAdForSecondChance");
        }

        public static void SecondChanceTimeUp()
        {
            Report("SecondChanceTimeUp");
        }

        public static void SecondChanceRejected()
        {
            Report("SecondChanceRejected");
        }

        public static void GameOver(int score, int gameTimeInSeconds)
        {
            // For example, GameOver(350, 42) logs Metrics: GameOver score=350 seconds=42.
            Report("GameOver", $"score={score} seconds={gameTimeInSeconds}");
        }

        public static void ShowInterstitial()
        {
            Report("ShowInterstitial");
        }

        public static void PresentDoubleScore()
        {
            Report("PresentDoubleScore");
        }

        public static void UseDoubleScore()
        {
            Report("UseDoubleScore");
        }

        public static void ShowedAdToDuplicateScore()
        {
            Report("ShowedAdToDuplicateScore");
        }

        public static void PlayAgain()
        {
            Report("PlayAgain");
        }

        public static void UpgradeShotPowerLevel(int shotPowerLevel, int shotSpeedLevel, int deathsSinceLastUpgrade)
        {
            // The power and speed upgrade events log the same three values in the same order, so
            // only the event name tells which level was raised.
            Report("UpgradeShotPowerLevel", $"shotPowerLevel={shotPowerLevel} shotSpeedLevel={shotSpeedLevel} " +
                                            $"deathsSinceLastUpgrade={deathsSinceLastUpgrade}");
        }

        public static void UpgradeShotSpeedLevel(int shotPowerLevel, int shotSpeedLevel, int deathsSinceLastUpgrade)
        {
            Report("UpgradeShotSpeedLevel", $"shotPowerLevel={shotPowerLevel} shotSpeedLevel={shotSpeedLevel} " +
                                            $"deathsSinceLastUpgrade={deathsSinceLastUpgrade}");
        }

        public static void BuyPremiumFromMainMenu()
        {
            Report("BuyPremiumFromMainMenu");
        }

        /// <summary>
        /// Prefixes Metrics: to the event name and adds a space and the arguments only when there
        /// are any, so Report("StartGame") logs Metrics: StartGame with no trailing space.
        /// Arguments must not be null, since its Length is read; every caller here passes either
        /// nothing or an interpolated string, which is never null.
        /// </summary>
        private static void Report(string eventName, string arguments = "")
        {
            Debug.Log(arguments.Length > 0 ? $"Metrics: {eventName} {arguments}" : $"Metrics: {eventName}");
        }
    }
}
