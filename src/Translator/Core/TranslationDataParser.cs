/*
 * Parses any number of language data strings into one string map.
 */
using StringMap = Collections.Map.Map<string, string>;

namespace Translator.Core
{
    public interface TranslationDataParser
    {
        StringMap Parse(params string[] languagesData);
    }
}
