/*
 * Builds a Translator by parsing the selected language, fallback language and templates data into
 * one map and wrapping it in DefaultTranslator.
 */
namespace Translator.Core
{
    public static class TranslatorFactory
    {
        public static Translator Create(string selectedLanguageData, string fallbackLanguageData, string templatesData = "")
        {
            var translationKeysMap = new DefaultTranslator.CsvTranslationDataParser().Parse(selectedLanguageData, fallbackLanguageData, templatesData);
            return new DefaultTranslator.DefaultTranslator(translationKeysMap);
        }
    }
}
