/*
 * Finds language text assets through Resources and hands them to TranslatorFactory to build a
 * translator. The constructor stores the config in a static field that the static path helpers
 * read, then reads the fallback language up front so every translator the loader creates shares
 * that data. GetTranslatorFor reads the requested language, using the fallback file if that one is
 * missing, plus optional template text.
 */
using Functional.Maybe;
using Translator.Core;
using UnityEngine;
using static Functional.Maybe.MaybeSideEffects;
using static Functional.Maybe.MaybeConvertions;

namespace Translator.Client {
    
    /// <summary>
    /// Class used to load all the translation files, it can be from a code defined Config, 
    /// or the config created in the editor (Translator/Config as resource path).
    /// </summary>
    public class TranslatorLoader
    {
        public const string ConfigFolder = "Assets/Resources/Translator";
        public const string ConfigFolderResourcesRelative = "Translator/config";
        public const string ConfigFilePath = ConfigFolder + "/config";
        public const string ConfigFileName = "config";

	    /// <summary>
	    /// Static, so constructing another loader replaces the config that every loader's ReadFile
	    /// and PathOf use.
	    /// </summary>
	    private static TranslatorConfig config;
        private readonly string fallbackLanguageData;

        private TranslatorLoader(TranslatorConfig config)
        {
            TranslatorLoader.config = config;
            // Must follow the config assignment, because ReadFile builds its path from the static
            // config.
            fallbackLanguageData = ReadFile(config.FallbackLanguage);
        }

        public static TranslatorLoader FromConfig(TranslatorConfig config)
        {
            return new TranslatorLoader(config);
        }

        public static TranslatorLoader FromAsset(string path = ConfigFolderResourcesRelative)
        {
            TranslatorConfig config = Resources.Load<TranslatorConfig>(path);
            return FromConfig(config);
        }

		public Core.Translator GetTranslatorFor(string selectedLanguage)
		{            
			string languageData = ReadFile(selectedLanguage);
			string templateData = GetTemplateData();
            return TranslatorFactory.Create(languageData, fallbackLanguageData, templateData);
		}

		private static string ReadFile(string languageFilename)
        {
			string filePath = PathOf(languageFilename);
			TextAsset languageFile = Resources.Load<TextAsset>(filePath);            
            // With FilesPath "Translator/Languages" and "fr", this loads Translator/Languages/fr;
            // if that asset is null and FallbackLanguage is "en", it tries
            // Translator/Languages/en.
            return languageFile != null ? languageFile.text : TryLoadFallbackLanguage(filePath);
		}

        private static string TryLoadFallbackLanguage(string previousFilePath) {
            // Ends the recursion: if the missing file is the fallback itself, nothing is left to
            // try.
            if (previousFilePath == PathOf(config.FallbackLanguage))
            {
                throw new LanguageNotFoundException("Language assets was not found at: " + previousFilePath);
            }
            try
            {
                return ReadFile(config.FallbackLanguage);
            }
            catch (LanguageNotFoundException)
            {
                // Rethrows with the originally requested path, not the fallback path.
                throw new LanguageNotFoundException("Language assets was not found at: " + previousFilePath);
            }
        }

        private string GetTemplateData() {
			return string.IsNullOrEmpty(config.TextTemplatesPath) ? string.Empty : Resources.Load<TextAsset>(config.TextTemplatesPath).text;
		}

		private static string PathOf(string filename)
		{
			return config.FilesPath + "/" + filename;
		}
    }
}
