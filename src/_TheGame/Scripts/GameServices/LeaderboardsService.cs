/*
 * A lazily created singleton wrapping the native game services for one leaderboard ID: it signs in
 * the local user, opens the leaderboard UI and reports scores. Authenticate refreshes isAvailable
 * and starts sign-in; the callback writes the result through the IsAuthenticated setter, which
 * mirrors it into a reactive property. ShowLeaderboards relies on isAvailable having been set by
 * an earlier Authenticate. SendHighScore checks neither availability nor sign-in and only logs the
 * outcome.
 */
using UnityEngine;
using UniRx;
using VoxelBusters.NativePlugins;
using VoxelBusters.NativePlugins.GameServices;
using VoxelBusters.NativePlugins.LocalUser;
using VoxelBusters.NativePlugins.Score;
using VoxelBusters.Utility;

namespace _TheGame.Scripts.GameServices
{
    public class LeaderboardsService
    {
        private bool isAvailable;
        private const string PointsLeaderboard = "points_leaderboard";
        private static LeaderboardsService instance;
        private bool isAuthenticated;

        public LeaderboardsService()
        {
        }

        /// <summary>
        /// Starts false and emits only on change, so repeated failed sign-ins emit nothing new;
        /// subscribers receive the current value on subscribe.
        /// </summary>
        public readonly BoolReactiveProperty WhenAuthenticationStatusChanges = new BoolReactiveProperty(false);

        public static LeaderboardsService Instance => instance ?? (instance = new LeaderboardsService());

        public bool IsAuthenticated
        {
            get => isAuthenticated;
            // The private setter keeps the field and the reactive property in step; only the
            // sign-in callback changes them.
            private set {
                isAuthenticated = value;
                WhenAuthenticationStatusChanges.Value = value;
            }
        }

        public void ShowLeaderboards()
        {
            // isAvailable is set only in Authenticate, so before the first Authenticate this
            // returns early even when the services exist.
            if (!isAvailable) {
                Debug.Log("GameServices Error: Game Services not available");
                return;
            }

            if (IsAuthenticated) {

                // The dismissal callback logs both lines every time the view closes.
                NPBinding.GameServices.ShowLeaderboardUIWithGlobalID(
                    PointsLeaderboard, 
                    eLeaderboardTimeScope.ALL_TIME, 
                    (error) =>
                    {
                            Debug.Log("GameServices Leaderboard view dismissed.");
                            Debug.Log(string.Format("GameServices Error= {0}.", error.GetPrintableString()));
                    }
                );
            }
            else
            {
                // When not signed in, this starts sign-in instead of opening the view; the view
                // does not open after sign-in unless ShowLeaderboards is called again.
                Authenticate(); 
            }
        }

        /// <summary>
        /// Reports points exactly as given, without comparing them with any stored high score.
        /// </summary>
        public void SendHighScore(int points)
        {
            NPBinding.GameServices.ReportScoreWithGlobalID(
                PointsLeaderboard, 
                points, 
                (success, error) => {
                    if (success)
                    {
                        Debug.Log(string.Format("GameServices Request to report score to leaderboard with GID= {0} finished successfully.", PointsLeaderboard));
                        Debug.Log(string.Format("New score= {0}.",points));

                    }
                    else
                    {
                        Debug.Log(string.Format("GameServices Request to report score to leaderboard with GID= {0} failed.", PointsLeaderboard));
                        Debug.Log(string.Format("GameServices Error= {0}.", error.GetPrintableString()));
                    }
                }
            );
        }
        
        public void Authenticate()
        {
            // Availability is queried again on every call, which also refreshes the flag that
            // ShowLeaderboards reads.
            isAvailable = NPBinding.GameServices.IsAvailable();
            if (!isAvailable)
            {
                Debug.Log("Error: Game Services not available");
                return;
            }

            if (!IsAuthenticated)
            {
                // Sign-in completes in the callback; IsAuthenticated stays false until it runs.
                NPBinding.GameServices.LocalUser.Authenticate((success, error) => {
                    if (success)
                    {
                        IsAuthenticated = true;
                        Debug.Log("GameServices Sign-In Successfully");
                        Debug.Log("GameServices Local User Details : " + NPBinding.GameServices.LocalUser);
                    }
                    else
                    {
                        IsAuthenticated = false;
                        Debug.Log("GameServices Sign-In Failed with error " + error);
                    }
                });
                
            } else {
                // A repeat call while signed in only logs and changes nothing.
                Debug.Log("GameServices authentication error: Already Authenticated");
            }

        }
    }
}
