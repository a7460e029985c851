 /// <summary>
 /// Groups the string keys for the interstitial-ad remote settings as constants.
 /// </summary>
 public static class RemoteSettingsKeys
 {
     public const string ShowInterstitials = "show_interstitials";
     public const string GamesBetweenInterstitials = "games_between_interstitials";
 }
