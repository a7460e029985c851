/*
 * Supplies the rating dialog's five strings by translating one fixed key per call through the
 * injected Translator. Nothing is cached, so each call reflects the translator's current state.
 */
using _TheGame.Scripts.Pools;
using Translator.Core;
using UnityEngine;

namespace _TheGame.Scripts.AppRating
{
    public class AppRaterTexts : AppRaterTextsProvider
    {
        private readonly Translator.Core.Translator translator;

        public AppRaterTexts(Translator.Core.Translator translator)
        {
            this.translator = translator;
        }

        public string Title()
        {
            // Each key must exist in the translation data; what a missing key yields depends on
            // Translator.
            return translator.Translate("rate_title");
        }
        
        public string Message()
        {
            return translator.Translate("rate_message");
        }
        
        public string RateButton()
        {
            return translator.Translate("rate_accept");
        }
        
        public string LaterButton()
        {
            return translator.Translate("rate_later");
        }
        
        public string NeverButton()
        {
            return translator.Translate("rate_cancel");
        }
    }
}
