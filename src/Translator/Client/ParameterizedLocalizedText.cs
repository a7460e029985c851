/*
 * Lets game code re-render a UGUI Text on demand with runtime values, whereas LocalizedText
 * translates only once at Start. Each Refresh method fetches the Text component again and
 * overwrites its text with the base class's substituted translation. The WithKey forms use the
 * given key for that one call and leave Id unchanged.
 */
using Collections.Map;
using Translator.Core;
using UnityEngine.UI;

namespace Translator.Client
{
    public class ParameterizedLocalizedText : LocalizedTextBehaviour
    {

        public void RefreshByName(Map<string, object> parameters)
        {
            GetComponent<Text>().text = GetLocalizedTextByName(parameters);
        }

        public void RefreshWith(MixedParams mixedParams)
        {
            GetComponent<Text>().text = GetLocalizedTextWith(mixedParams);
        }

        public void RefreshByPosition(params object[] parameters)
        {
            GetComponent<Text>().text = GetLocalizedTextByPosition(parameters);
        }

        public void RefreshByNameWithKey(string key, Map<string, object> parameters)
        {
            GetComponent<Text>().text = GetLocalizedTextByNameWithKey(key, parameters);
        }

        public void RefreshWithParamsAndKey(string key, MixedParams mixedParams)
        {
            GetComponent<Text>().text = GetLocalizedTextWithParamsAndKey(key, mixedParams);
        }

        public void RefreshByPositionWithKey(string key, params object[] parameters)
        {
            GetComponent<Text>().text = GetLocalizedTextByPositionWithKey(key, parameters);
        }        

    }
}
