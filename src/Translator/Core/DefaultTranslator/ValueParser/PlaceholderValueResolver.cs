using System.Collections.Generic;
using Collections.Map;
using Functional.Maybe;

namespace Translator.Core.DefaultTranslator.ValueParser
{
    /// <summary>
    /// Finds the text for one placeholder: "{#key}" gives the translation of the key, "{name}" the
    /// named value and "@%N" the Nth positional value. Values are turned into text with ToString.
    /// </summary>
    internal static class PlaceholderValueResolver
    {
        /// <summary>
        /// The named values are null when parsing by position, the positional values when parsing
        /// by name. A positional placeholder with no positional value at its index falls back to
        /// the named value stored under its own text ("@%1"), which is where MixedParamsBuilder
        /// puts positional values. Anything unresolved gives Nothing.
        /// </summary>
        public static Maybe<string> GetValueForPlaceholder(Placeholder placeholder,
            Map<string, string> translationKeysMap, Map<string, object> namedValuesMap,
            IList<object> positionalValues)
        {
            if (placeholder.IsTranslationKey)
            {
                return translationKeysMap.Get(placeholder.KeyName);
            }

            if (placeholder.IsPositional)
            {
                var position = placeholder.Position;
                if (positionalValues != null && position < positionalValues.Count)
                {
                    return AsText(positionalValues[position]);
                }
                return NamedValue(namedValuesMap, placeholder.Text);
            }

            if (placeholder.IsNamedParameter)
            {
                return NamedValue(namedValuesMap, placeholder.Name);
            }

            return Maybe<string>.Nothing;
        }

        private static Maybe<string> NamedValue(Map<string, object> namedValuesMap, string key)
        {
            if (namedValuesMap == null)
            {
                return Maybe<string>.Nothing;
            }
            var value = namedValuesMap.Get(key);
            return value.HasValue ? AsText(value.Value) : Maybe<string>.Nothing;
        }

        private static Maybe<string> AsText(object value)
        {
            return value.ToString().ToMaybe();
        }
    }
}
