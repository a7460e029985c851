/*
 * Maps the device's Unity SystemLanguage to the short language code string the game uses,
 * recomputing and logging it on every call. Most languages become a lowercase two-letter code, the
 * Chinese variants carry an underscore region suffix, and anything without a case falls back to
 * English.
 */
using UnityEngine;

namespace _TheGame.Scripts
{
    public class ApplicationLanguage
    {
        /// <summary>
        /// The public entry point adds nothing to GetSystemLanguage, so callers always get the live
        /// system setting rather than a stored choice.
        /// </summary>
        public static string GetCurrent()
        {
            return GetSystemLanguage();
        }

        static string GetSystemLanguage()
        {
            string language;

            // Application.systemLanguage is read on every call, so a changed device language shows
            // up on the next call.
            switch (Application.systemLanguage)
            {
                case SystemLanguage.Afrikaans:
                    language = "af";
                    break;
                case SystemLanguage.Arabic:
                    language = "ar";
                    break;
                // Basque has no code of its own here and shares "es" with Catalan and Spanish.
                case SystemLanguage.Basque:
                    language = "es";
                    break;
                case SystemLanguage.Belarusian:
                    language = "be";
                    break;
                case SystemLanguage.Bulgarian:
                    language = "bg";
                    break;
                // Catalan likewise resolves to the Spanish code.
                case SystemLanguage.Catalan:
                    language = "es";
                    break;
                // Plain Chinese is treated as Simplified and returns the same "zh_CN" as
                // ChineseSimplified below.
                case SystemLanguage.Chinese:
                    language = "zh_CN";
                    break;
                case SystemLanguage.Czech:
                    language = "cs";
                    break;
                case SystemLanguage.Danish:
                    language = "da";
                    break;
                case SystemLanguage.Dutch:
                    language = "nl";
                    break;
                // English is listed explicitly, though the default case also yields "en".
                case SystemLanguage.English:
                    language = "en";
                    break;
                case SystemLanguage.Estonian:
                    language = "et";
                    break;
                case SystemLanguage.Faroese:
                    language = "fo";
                    break;
                case SystemLanguage.Finnish:
                    language = "fu";
                    break;
                case SystemLanguage.French:
                    language = "fr";
                    break;
                case SystemLanguage.German:
                    language = "de";
                    break;
                case SystemLanguage.Greek:
                    language = "el";
                    break;
                case SystemLanguage.Hebrew:
                    language = "he";
                    break;
                case SystemLanguage.Icelandic:
                    language = "is";
                    break;
                case SystemLanguage.Indonesian:
                    language = "id";
                    break;
                case SystemLanguage.Italian:
                    language = "it";
                    break;
                case SystemLanguage.Japanese:
                    language = "ja";
                    break;
                case SystemLanguage.Korean:
                    language = "ko";
                    break;
                case SystemLanguage.Latvian:
                    language = "lv";
                    break;
                case SystemLanguage.Lithuanian:
                    language = "lt";
                    break;
                case SystemLanguage.Hungarian:
                    language = "hu";
                    break;
                case SystemLanguage.Norwegian:
                    language = "no";
                    break;
                case SystemLanguage.Polish:
                    language = "pl";
                    break;
                // Portuguese maps to plain "pt", with no region suffix.
                case SystemLanguage.Portuguese:
                    language = "pt";
                    break;
                case SystemLanguage.Romanian:
                    language = "ro";
                    break;
                case SystemLanguage.Russian:
                    language = "ru";
                    break;
                // SerboCroatian gets the single combined code "sh", not separate Serbian or
                // Croatian codes.
                case SystemLanguage.SerboCroatian:
                    language = "sh";
                    break;
                case SystemLanguage.Slovak:
                    language = "sk";
                    break;
                case SystemLanguage.Slovenian:
                    language = "sl";
                    break;
                case SystemLanguage.Spanish:
                    language = "es";
                    break;
                case SystemLanguage.Swedish:
                    language = "sv";
                    break;
                case SystemLanguage.Thai:
                    language = "th";
                    break;
                case SystemLanguage.Turkish:
                    language = "tr";
                    break;
                case SystemLanguage.Ukrainian:
                    language = "uk";
                    break;
                case SystemLanguage.Vietnamese:
                    language = "vi";
                    break;
                case SystemLanguage.ChineseSimplified:
                    language = "zh_CN";
                    break;
                // Uses the underscore form "zh_TW", matching "zh_CN" above; consumers must match
                // these exact spellings, not hyphenated tags.
                case SystemLanguage.ChineseTraditional:
                    language = "zh_TW";
                    break;
                // Covers SystemLanguage.Unknown and every enum value without a case above; for
                // example, a device reporting an unlisted language gets "en".
                default:
                    language = "en";
                    break;
            }

            // Logged on every call, so frequent callers produce repeated log lines.
            Debug.Log($"System language found \"{language}\".");
            return language;
        }
    }
}
