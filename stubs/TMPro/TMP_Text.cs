// Stands in for TextMeshPro (TMPro): plain stand-in. TMP_Text keeps its text (and color, from Graphic) for the code
// and for the host's `show`; TextMeshProUGUI is the UI component; TMP_InputField keeps the typed text.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = "";
        public virtual string text { get { return m_text; } set { m_text = value ?? ""; SetVerticesDirty(); } }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_InputField : Selectable
    {
        [SerializeField] private string m_Text = "";
        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }
}
