/*
 * Names the two banner spots, main menu and game over, and holds the placement id strings for
 * rewarded videos, the game over interstitial and both banners.
 */
namespace _TheGame.Scripts
{
    public enum BannerPlacement
    {
        MainMenu,
        GameOver
    }
    
    static class PlacementIds
    {
        public const string DefaultRewardedVideo = "rewardedVideo";
    
        public const string DoubleScoreRewardedVideo = "rewardedVideoDoubleScore";
    
        public const string SecondChanceRewardedVideo = "rewardedVideoSecondChance";
    
        public const string GameOverInterstitial = "interstitialGameOver";
    
        public const string GameOverBanner = "bannerGameOver";
    
        public const string MainMenuBanner = "bannerMainMenu";
    }
}
