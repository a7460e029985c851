/*
 * Keeps the player's progress and settings in two files under Application.persistentDataPath and
 * exposes them through a single Instance. The first DataPersistence to wake becomes Instance. It
 * loads data, then settings, then writes the running app version into settings, then reports user
 * properties to Metrics; any later copy destroys its GameObject. Public methods change the
 * in-memory Data or Settings and write the matching file at once, so each call persists on its
 * own. Upgrades are paid for with accumulated score through SpendPoints, which refuses when the
 * score is too low.
 */
using UnityEngine;

namespace _TheGame.Scripts
{
    public class DataPersistence : MonoBehaviour
    {
        private const string PlayerSettingsPath = "/playerSettings.dat";
        private const string PlayerDataPath = "/playerData.dat";
        private FileLoader<PlayerSettings> playerSettingsLoader;
        private FileLoader<PlayerData> playerDataLoader;

        public static DataPersistence Instance;

        void Awake()
        {
            // Both loaders are built before the singleton check, so a duplicate also creates them
            // before it destroys itself.
            playerSettingsLoader = new FileLoader<PlayerSettings>(Application.persistentDataPath + PlayerSettingsPath);
            playerDataLoader = new FileLoader<PlayerData>(Application.persistentDataPath + PlayerDataPath);

            if (Instance == null)
            {
                Instance = this;
                Initialize();
            }
            else
            {
                Destroy(gameObject);
            }
        }

        public PlayerSettings Settings { get; private set; }

        public PlayerData Data { get; private set; }

        private void Initialize()
        {
            // Settings must be loaded before ChangeVersionIfAppWasUpdated, which reads and writes
            // Settings.ApplicationVersion.
            LoadPlayerData();
            LoadPlayerSettings();

            ChangeVersionIfAppWasUpdated();

            Metrics.SetUserProperties(Settings.PremiumPurchased, Data.AccumulatedScore, Data.ShotPowerLevel,
                Data.ShotSpeedLevel, Data.DeathsCount, Settings.GraphicsQuality, Application.version);
        }

        private void ChangeVersionIfAppWasUpdated()
        {
            // The stored version is compared with the running one, and when they differ
            // OnVersionChanged clears AppRated. Settings are saved whether or not the version
            // changed.
            string oldVersionName = Settings.ApplicationVersion;
            Settings.ApplicationVersion = Application.version;

            if (!Settings.ApplicationVersion.Equals(oldVersionName))
            {
                OnVersionChanged();
            }

            SavePlayerSettings();
        }

        public void ResetData()
        {
            Data = new PlayerData();
            // The fresh settings carry the current version, so the next launch does not count as
            // an update and does not clear AppRated again.
            Settings = new PlayerSettings() {ApplicationVersion = Application.version};

            SavePlayerData();
            SavePlayerSettings();
        }

        public void SetAccumulatedScore(int score)
        {
            Data.AccumulatedScore = score;
            SavePlayerData();
        }

        public void IncreaseSpeedLevel(int nextLevelShotSpeedValue)
        {
            // When the player cannot afford the level, neither the level nor the score changes and
            // nothing is saved.
            if (!SpendPoints(nextLevelShotSpeedValue))
            {
                return;
            }

            Data.ShotSpeedLevel++;
            Instance.SavePlayerData();
        }

        private bool SpendPoints(int points)
        {
            // Example: with 100 accumulated, a cost of 150 returns false and leaves 100, while a
            // cost of 60 returns true and leaves 40. The deduction happens only in memory, and
            // callers save it.
            lock (this)
            {
                if (points > Data.AccumulatedScore)
                {
                    return false;
                }

                Data.AccumulatedScore -= points;

                return true;
            }
        }

        public void IncreasePowerLevel(int nextLevelShotPowerValue)
        {
            if (!SpendPoints(nextLevelShotPowerValue))
            {
                return;
            }

            Data.ShotPowerLevel++;
            Instance.SavePlayerData();
        }

        private void OnVersionChanged()
        {
            Settings.AppRated = false;
        }

        private void SavePlayerSettings()
        {
            playerSettingsLoader.SaveFile(Instance.Settings);
        }


        private void LoadPlayerSettings()
        {
            Instance.Settings = playerSettingsLoader.LoadFile();
        }

        private void SavePlayerData()
        {
            playerDataLoader.SaveFile(Instance.Data);
        }

        private void LoadPlayerData()
        {
            Instance.Data = playerDataLoader.LoadFile();
        }

        public void RegisterPlayerDeath(int lastScore)
        {
            IncrementNumberOfDeaths();
            // All three updates happen in memory and are written by the single save below.
            UpdateHighScore(lastScore);
            AccumulateScoreNonPersistent(lastScore);

            SavePlayerData();
        }

        private void AccumulateScoreNonPersistent(int lastScore)
        {
            // Changes memory only, so callers must save afterwards, as RegisterPlayerDeath and
            // AccumulateScore do.
            Data.AccumulatedScore += lastScore;
        }

        private void UpdateHighScore(int lastScore)
        {
            // The test is strictly greater, so a score equal to the high score leaves it
            // unchanged.
            if (lastScore > Data.HighScore)
            {
                Data.HighScore = lastScore;
            }
        }

        private void IncrementNumberOfDeaths()
        {
            Data.DeathsCount++;
            // DeathsSinceLastUpgrade returns to zero only through ResetDeathsSinceLastUpgrade,
            // while DeathsCount keeps counting.
            Data.DeathsSinceLastUpgrade++;
        }

        public void ResetDeathsSinceLastUpgrade()
        {
            Data.DeathsSinceLastUpgrade = 0;
            Instance.SavePlayerData();
        }

        public void AccumulateScore(int scoreToAccumulate)
        {
            AccumulateScoreNonPersistent(scoreToAccumulate);
            SavePlayerData();
        }

        public void PurchasePremium()
        {
            Settings.PremiumPurchased = true;
            SavePlayerSettings();
        }

        public void ToggleSound(bool status)
        {
            Settings.SoundEnabled = status;
            SavePlayerSettings();
        }

        public void SetGraphicsQuality(int graphicsQuality)
        {
            Settings.GraphicsQuality = graphicsQuality;
            SavePlayerSettings();
        }

        public void ForceNoHdrQuality()
        {
            Settings.NoHdrQualityForced = true;
            SavePlayerSettings();
        }
    }

    /// <summary>
    /// Serializable record written to and read from the data file; a new instance starts every
    /// counter at zero.
    /// </summary>
    [System.Serializable]
    public class PlayerData
    {
        public int AccumulatedScore;
        public int ShotPowerLevel;
        public int ShotSpeedLevel;
        public int HighScore;
        public int DeathsCount;
        public int DeathsSinceLastUpgrade;

        public PlayerData()
        {
            AccumulatedScore = 0;
            ShotPowerLevel = 0;
            ShotSpeedLevel = 0;
            HighScore = 0;
            DeathsCount = 0;
            DeathsSinceLastUpgrade = 0;
        }
    }

    /// <summary>
    /// Serializable settings record; a new instance has sound on, no purchase, no rating and
    /// NoHdrQualityForced false.
    /// </summary>
    [System.Serializable]
    public class PlayerSettings
    {
        public bool SoundEnabled;
        public int GraphicsQuality;

        public bool PremiumPurchased;

        public bool AppRated;

        public string ApplicationVersion;

        public bool NoHdrQualityForced;

        public PlayerSettings()
        {
            SoundEnabled = true;
            GraphicsQuality = -1;
            PremiumPurchased = false;
            AppRated = false;
            ApplicationVersion = string.Empty;
            NoHdrQualityForced = false;
        }
    }
}
