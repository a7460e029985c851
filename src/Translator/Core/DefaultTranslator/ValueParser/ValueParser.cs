/*
 * Fills placeholders in a translation text: positional ones written @%1, @%2 and so on, and named
 * ones in braces, where a leading # marks a translation key such as {#title}. With wraps the text
 * in a fresh parser, and each public method hands its values to Parse, which asks
 * PlaceholderValueResolver for every match and writes the result into a shared buffer. Unresolved
 * placeholders are parked behind numbered marks during the rescans and restored as matched at the
 * end.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using Collections.Map;

namespace Translator.Core.DefaultTranslator.ValueParser
{
    class ValueParser
    {
        /// <summary>
        /// Working copy of the text, edited in place; a second Parse on the same instance sees the
        /// output of the first.
        /// </summary>
        private StringBuilder buffer;

        private const string PositionGroupName = "position";
        private const string IsTranslationKeyGroupName = "isTranslationKey";
        private const string NameGroupName = "name";
        private const string TranslationKeyIndicator = "#";
        /// <summary>
        /// Prefix of the temporary marks; it contains no @% and no braces, so rescans never match a
        /// parked placeholder again.
        /// </summary>
        private const string missingValueFlag = "+++--->>>MissingValue:";
        private const int MaxPasses = 10;

        /// <summary>
        /// Group names come from the constants above; the doubled braces in the format string
        /// become literal braces in the pattern.
        /// </summary>
        private readonly Regex placeholderRegex = new Regex(string.Format(@"(\@\%(?<{0}>\d+))|(\{{(?<{1}>{2})?(?<{3}>[^\s\{{\}}]+)\}})", PositionGroupName, IsTranslationKeyGroupName, TranslationKeyIndicator, NameGroupName));

        private ValueParser(string text)
        {
            buffer = new StringBuilder(text);
        }

        public static ValueParser With(string text)
        {
            return new ValueParser(text);
        }

        public string ParseNamedParameters(Map<string, string> translationKeysMap, Map<string, object> namedValuesMap)
        {
            return Parse(translationKeysMap, namedValuesMap: namedValuesMap);
        }

        public string ParsePositionalParameters(Map<string, string> translationKeysMap, object[] positionalValues)
        {
            return Parse(translationKeysMap, positionalValues: positionalValues);
        }

        private string Parse(Map<string, string> translationKeysMap, Map<string, object> namedValuesMap = null,
            IList<object> positionalValues = null)
        {
            var matches = placeholderRegex.Matches(buffer.ToString());
            // Kept across all passes, so its count gives every missing placeholder a unique mark
            // number.
            var matchesWithoutValues = new List<Match>();
            var passes = 0;

            do
            {
                // Walks the matches from last to first so each replacement only shifts text after
                // the matches still to be handled, keeping their Index values valid.
                for (var i = matches.Count - 1; i >= 0; i--)
                {
                    var match = matches[i];
                    var placeholder = PlaceholderFrom(match);

                    var resolvedValueForPlaceholder = PlaceholderValueResolver.GetValueForPlaceholder(placeholder, translationKeysMap, namedValuesMap, positionalValues);

                    if (resolvedValueForPlaceholder.HasValue)
                    {
                        ReplaceMatch(match, resolvedValueForPlaceholder.Value);
                    }
                    else
                    {
                        // The first unresolved {missing} becomes +++--->>>MissingValue:0, the next
                        // one gets mark 1, and so on.
                        ReplaceMatch(match, MissingValueMarkWith(matchesWithoutValues.Count));
                        matchesWithoutValues.Add(match);
                    }
                }
                // Rescanning picks up placeholders brought in by resolved values. A value that
                // keeps resolving to itself stops after MaxPasses, its last placeholders left as
                // they are.
                matches = placeholderRegex.Matches(buffer.ToString());
            } while (matches.Count > 0 && ++passes < MaxPasses);

            ResetParametersWithoutValues(matchesWithoutValues);

            return buffer.ToString();
        }

        private void ResetParametersWithoutValues(IList<Match> matchesWithoutValues)
        {
            // Highest mark first, so mark 1 is never taken for the start of mark 10.
            for (var i = matchesWithoutValues.Count - 1; i >= 0; i--)
            {
                var match = matchesWithoutValues[i];
                var originalValue = match.Value;

                buffer.Replace(MissingValueMarkWith(i), originalValue);
            }
        }

        private static Placeholder PlaceholderFrom(Match match)
        {
            var text = match.Value;
            var isTranslationKey = match.Groups[IsTranslationKeyGroupName].Value.Equals(TranslationKeyIndicator);
            var name = match.Groups[NameGroupName].Value;
            var positionValue = match.Groups[PositionGroupName].Value;
            var isPositional = positionValue.Length > 0;
            // "@%1" maps to index 0. A name-only match gets InvalidPosition so it never lines up with
            // a real position.
            var position = isPositional ? int.Parse(positionValue) - 1 : Placeholder.InvalidPosition;
            return new Placeholder(text, name, position, isTranslationKey);
        }

        private void ReplaceMatch(Capture match, string withValue)
        {
            // Replaces only within the match's span, so an identical placeholder elsewhere in the
            // buffer is left for its own match.
            buffer.Replace(match.Value, withValue, match.Index, match.Length);
        }

        private static string MissingValueMarkWith(int index)
        {
            return missingValueFlag + index;
        }
    }
}
