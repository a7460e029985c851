/*
 * Connects the native plugin's rate-my-app feature to the game. Constructing the object registers
 * it as the plugin's delegate, and before the dialog appears it fills the dialog's title, message
 * and button labels from the supplied text provider.
 */
using _TheGame.Scripts.Pools;
using UnityEngine;
using VoxelBusters.NativePlugins;

namespace _TheGame.Scripts.AppRating
{
    public class AppRater : IRateMyAppDelegate
    {
        private readonly AppRaterTextsProvider appRaterTexts;

        public AppRater(AppRaterTextsProvider appRaterTexts)
        {
            this.appRaterTexts = appRaterTexts;
            // Registration happens in the constructor, so creating the object is enough to hook it
            // up.
            NPBinding.Utility.RateMyApp.Delegate = this;
        }

        public bool CanShowRateMyAppDialog()
        {
            // Never vetoes the dialog; every check made through this delegate allows it.
            return true;
        }

        public void OnBeforeShowingRateMyAppDialog()
        {
            // The texts are fetched again before every showing, so a translator change is picked
            // up the next time.
            NPSettings.Utility.RateMyApp.Title = appRaterTexts.Title();
            NPSettings.Utility.RateMyApp.Message = appRaterTexts.Message();
            NPSettings.Utility.RateMyApp.RateItButtonText = appRaterTexts.RateButton();
            NPSettings.Utility.RateMyApp.RemindMeLaterButtonText = appRaterTexts.LaterButton();
            NPSettings.Utility.RateMyApp.DontAskButtonText = appRaterTexts.NeverButton();
        }

        public void AskForReview()
        {
            NPBinding.Utility.RateMyApp.AskForReview();
        }

        public void AskForReviewNow()
        {
            NPBinding.Utility.RateMyApp.AskForReviewNow();
        }
    }
}
