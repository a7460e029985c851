/*
 * Base MonoBehaviour that turns a localization key into display text by delegating to the
 * translator held in TranslatorProvider. The helpers without a key argument use the inspector
 * field Id, the WithKey variants take an explicit key, and each form picks plain, named, mixed or
 * positional substitution. GetTranslator returns a static field that stays null until
 * TranslatorProvider is initialized, so initialization must come before any helper runs.
 */
using Collections.Map;
using Translator.Core;
using UnityEngine;

namespace Translator.Client {

	public class LocalizedTextBehaviour : MonoBehaviour
	{

        /// <summary>
        /// Value Id keeps until one is assigned in the inspector.
        /// </summary>
        private const string DefaultId = "MISSING_ID";

        [Space(10)]
        [Tooltip("Localization ID")]
        public string Id = DefaultId;

		protected string GetLocalizedText()
		{
			return GetLocalizedTextWithKey(Id);
		}

        protected string GetLocalizedTextByName(Map<string, object> parameters)
        {
            return GetLocalizedTextByNameWithKey(Id, parameters);
        }

        protected string GetLocalizedTextWith(MixedParams mixedParams)
        {
            return GetLocalizedTextWithParamsAndKey(Id, mixedParams);
        }

        protected string GetLocalizedTextByPosition(params object[] parameters)
        {
            return GetLocalizedTextByPositionWithKey(Id, parameters);
        }

        protected string GetLocalizedTextWithKey(string key)
		{
			return TranslatorProvider.GetTranslator().Translate(key);
		}

        protected string GetLocalizedTextByNameWithKey(string key, Map<string, object> parameters)
        {
            return TranslatorProvider.GetTranslator().TranslateByName(key, parameters);
        }

        protected string GetLocalizedTextWithParamsAndKey(string key, MixedParams mixedParams)
        {
            // Mixed parameters go to the TranslateByName overload that takes MixedParams, which in
            // DefaultTranslator unpacks them into a named map.
            return TranslatorProvider.GetTranslator().TranslateByName(key, mixedParams);
        }

        protected string GetLocalizedTextByPositionWithKey(string key, params object[] parameters)
        {
            return TranslatorProvider.GetTranslator().TranslateByPosition(key, parameters);
        }

        /// <summary>
        /// Each call starts a new builder with an empty map.
        /// </summary>
        public static Translator.Core.DefaultTranslator.MixedParamsBuilder MixedParamsBuilder()
        {
            return Translator.Core.DefaultTranslator.MixedParamsBuilder.NewInstance();
        }

    }

}
