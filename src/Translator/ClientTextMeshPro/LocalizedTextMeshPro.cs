/*
 * Sets a TextMeshPro text once at Start to the translation of the inspector-set Id.
 */
using Collections.Map;
using TMPro;
using Translator.Client;
using Translator.Core;

namespace Translator.ClientTextMeshPro
{
    public class LocalizedTextMeshPro : LocalizedTextBehaviour
    {

        void Start()
        {
            GetComponent<TMP_Text>().text = GetLocalizedText();
        }
        
    }
}
