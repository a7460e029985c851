/*
 * TextMeshPro counterpart of ParameterizedLocalizedText: game code calls a Refresh method with
 * runtime values to overwrite the TMP_Text with a freshly substituted translation, either for Id
 * or for a key given in that call.
 */
using Collections.Map;
using TMPro;
using Translator.Client;
using Translator.Core;

namespace Translator.ClientTextMeshPro
{
    public class ParameterizedLocalizedTextMeshPro : LocalizedTextBehaviour
    {

        public void RefreshByName(Map<string, object> parameters)
        {
            textComponent.text = GetLocalizedTextByName(parameters);
        }

        public void RefreshWith(MixedParams mixedParams)
        {
            textComponent.text = GetLocalizedTextWith(mixedParams);
        }

        public void RefreshByPosition(params object[] parameters)
        {
            textComponent.text = GetLocalizedTextByPosition(parameters);
        }

        public void RefreshByNameWithKey(string key, Map<string, object> parameters)
        {
            textComponent.text = GetLocalizedTextByNameWithKey(key, parameters);
        }

        public void RefreshWithParamsAndKey(string key, MixedParams mixedParams)
        {
            textComponent.text = GetLocalizedTextWithParamsAndKey(key, mixedParams);
        }

        public void RefreshByPositionWithKey(string key, params object[] parameters)
        {
            textComponent.text = GetLocalizedTextByPositionWithKey(key, parameters);
        }

        /// <summary>
        /// Calls GetComponent on every access instead of caching, so each Refresh sees whichever
        /// TMP_Text is attached at that moment.
        /// </summary>
        public TMP_Text textComponent {
            get { return GetComponent<TMP_Text>(); }
        }
    }
}
