/*
 * Sets a UGUI Text, once at Start, to the translation of the inspector-set Id, throwing
 * InvalidLocalizedText if there is no Text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Translator.Client { 

    public class LocalizedText : LocalizedTextBehaviour
    {
        
        void Start()
        {
            Text textComponent = GetComponent<Text>();
            AssertIsValidComponent(textComponent);
            GetComponent<Text>().text = GetLocalizedText();
        }

        void AssertIsValidComponent(Component component)
        {
            // A missing component gives a named error instead of a null reference.
            if (component == null)
            {
                throw new InvalidLocalizedText("GameObject: " + gameObject.name + " does not have a Text Component");
            }
        }
        
    } 

}
