/*
 * Supplies the app rating prompt's title, message and three button labels.
 */
namespace _TheGame.Scripts.AppRating
{
    public interface AppRaterTextsProvider
    {
        string Title();
        string Message();
        string RateButton();
        string LaterButton();
        string NeverButton();
    }
}
