/*
 * Opens the native share sheet with the caller's text plus a fixed link, anchoring any popover at
 * the last touch. The share result is ignored.
 */
using VoxelBusters.NativePlugins;

namespace _TheGame.Scripts.Sharing
{
    public class AppSharer
    {
        private const string Url = "https://share.example/share";

        public void ShareUrl(string text)
        {
            var shareSheet = new ShareSheet()
            {
                Text = text,
                URL = Url
            };
            NPBinding.UI.SetPopoverPointAtLastTouchPosition();
            NPBinding.Sharing.ShowView(shareSheet, FinishedSharing);
        }

        private static void FinishedSharing (eShareResult result)
        {
        }
    }
}
