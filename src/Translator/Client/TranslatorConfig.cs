using UnityEngine;

namespace Translator.Client
{
    /// <summary>
    /// The <strong>Translator</strong> Configuration class, used to manage how <code>LanguagesFiles</code> will be loaded.
    /// </summary>
    public class TranslatorConfig : ScriptableObject
    {        
        /// <summary>
        /// Path to the languages files. <b>Default: Translator/Languages</b>
        /// </summary>
        public string FilesPath = "Translator/Languages";

        /// <summary>
        /// The language that will be used as a fallback if any key was not found. <b>(Default: "en")</b>
        /// </summary>
        public string FallbackLanguage = "en";

        /// <summary>
        /// Path to the text templates file. <b>Default: null, does not use text templates</b>
        /// </summary>
        public string TextTemplatesPath = string.Empty;
    }
}
