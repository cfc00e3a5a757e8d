// Stands in for UnityEngine.UI's Image, RawImage and Text: plain stand-ins that keep what the code sets and reads back
// (sprite, fillAmount, texture, text); nothing is drawn.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private float m_FillAmount = 1f;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; SetVerticesDirty(); } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); SetVerticesDirty(); } }

        /// <summary>Sizes the rect to the sprite's own size; the stand-in has no sprite pixels, so only marks it dirty.</summary>
        public void SetNativeSize() { SetVerticesDirty(); }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] private Texture m_Texture;
        public Texture texture { get { return m_Texture; } set { m_Texture = value; SetVerticesDirty(); } }
        public override Texture mainTexture { get { return m_Texture == null ? s_WhiteTexture : m_Texture; } }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] private string m_Text = "";
        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; SetVerticesDirty(); } }
    }
}
