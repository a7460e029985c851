/*
 * Looks up upper-cased keys in a prebuilt map and returns the key itself when an entry is missing.
 * Both substitution forms translate the key first, then give ValueParser the text, the full
 * translation map and the values.
 */
using Collections.Map;
using System;
using static Functional.Maybe.MaybeConvertions;
using static Functional.Maybe.MaybeReturns;
using static Translator.Core.DefaultTranslator.ValueParser.ValueParser;

namespace Translator.Core.DefaultTranslator
{
    internal class DefaultTranslator : Translator
    {

        /// <summary>
        /// Starts with an empty handler so it can be raised without a null check.
        /// </summary>
        public event Action<string> OnKeyNotFound = (_) => { };
        private readonly Map<string, string> translation;

        public DefaultTranslator(Map<string, string> translationMap)
        {
            translation = translationMap;
        }

        public string Translate(string key)
        {
			key = key.ToUpper();
			return translation.Get(key).OrElse(() =>
			{
				OnKeyNotFound(key);
				// A missing "greet" returns "GREET" after notifying subscribers.
				return key;
			});
        }

        public string TranslateSingularOrPlural(string key, int value)
        {
            // Only exactly 1 uses the singular key; 0 or 2 look up key + "_plural", upper-cased by
            // Translate.
            return value == 1 ? TranslateByPosition(key, value) : TranslateByPosition(key + "_plural", value);
        }

        public string TranslateByPosition(string key, params object[] replacements)
        {
            string tobeParsedTranslation = Translate(key);
            return With(tobeParsedTranslation).ParsePositionalParameters(translation, replacements);
        }

        public string TranslateByName(string key, Map<string, object> parameters)
        {
            string tobeParsedTranslation = Translate(key);
            return With(tobeParsedTranslation).ParseNamedParameters(translation, parameters);
        }

        public string TranslateByName(string key, MixedParams mixedParams)
        {
            return TranslateByName(key, mixedParams.GetParameters());
        }
    }
}
