// Stand-in for TextMeshPro's text components (TMPro): TMP_Text, TextMeshProUGUI, TextMeshPro.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>A text that keeps what the game writes, its colour, its font size and auto sizing.</summary>
    public class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = "";

        public virtual string text
        {
            get { return m_text; }
            set { m_text = value; }
        }

        public float fontSize = 36f;
        public bool enableAutoSizing;
    }

    /// <summary>A text on a UI canvas.</summary>
    public class TextMeshProUGUI : TMP_Text
    {
    }

    /// <summary>A text in the world.</summary>
    public class TextMeshPro : TMP_Text
    {
    }
}
