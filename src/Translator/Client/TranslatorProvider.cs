namespace Translator.Client
{
    /// <summary>
    /// The static class <code>TranslatorProvider</code> is the main class for translations.
    /// It uses a <code>TranslatorLoader</code> to load translations from a config file or a defined Config class.
    /// </summary>
    public static class TranslatorProvider
    {

		private static Core.Translator translatorInstance;
		private static bool Initialized { get { return translatorInstance != null; } }

		public static void InitializeTranslator(string selectedLanguage)
		{
			// Only the first call loads; later calls keep the language already loaded.
			if (!Initialized) 
			{
				Instantiate(selectedLanguage);
			}
		}

        /// <summary>
        /// Always reloads and replaces the translator. Components that already wrote their text
        /// keep the old text.
        /// </summary>
        public static void ChangeConfiguredLanguage(string selectedLanguage)
        {
            Instantiate(selectedLanguage);
        }

        /// <summary>
        /// Returns null until InitializeTranslator or ChangeConfiguredLanguage has run.
        /// </summary>
        public static Core.Translator GetTranslator()
        {
            return translatorInstance;
        }

        private static void Instantiate(string selectedLanguage)
        {
			translatorInstance = TranslatorLoader.FromAsset().GetTranslatorFor(selectedLanguage);
        }
    }
}
