// Stand-in for TextMeshPro's text components (TMPro): plain text holders on the UI Graphic.
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : MaskableGraphic
    {
        [UnityEngine.SerializeField] private string m_text = "";

        public string text
        {
            get { return m_text; }
            set { m_text = value; }
        }

        // Opacity of the text: reads and writes color.a.
        public float alpha
        {
            get { return color.a; }
            set { var c = color; c.a = value; color = c; }
        }
    }

    // UI text (on a Canvas).
    public class TextMeshProUGUI : TMP_Text
    {
    }

    // Text in the 3D world.
    public class TextMeshPro : TMP_Text
    {
    }
}
