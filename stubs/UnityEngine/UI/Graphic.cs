// Stands in for UnityEngine.UI's Graphic, MaskableGraphic and VertexHelper, and UnityEngine.UIVertex: plain stand-ins
// that keep the state the code reads back (color, raycastTarget); nothing is drawn, so dirty marks only set flags.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public struct UIVertex
    {
        public Vector3 position;
        public Vector3 normal;
        public Color32 color;
        public Vector4 uv0;

        public static UIVertex simpleVert = new UIVertex
        {
            position = Vector3.zero, normal = new Vector3(0f, 0f, -1f), color = new Color32(255, 255, 255, 255), uv0 = Vector4.zero
        };
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        protected static Texture2D s_WhiteTexture = null;

        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_RaycastTarget = true;
        protected bool verticesDirty, materialDirty;

        public virtual Color color { get { return m_Color; } set { m_Color = value; SetVerticesDirty(); } }
        public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
        public RectTransform rectTransform { get { return transform as RectTransform ?? GetComponent<RectTransform>(); } }
        public virtual Texture mainTexture { get { return s_WhiteTexture; } }

        public virtual void SetVerticesDirty() { verticesDirty = true; }
        public virtual void SetMaterialDirty() { materialDirty = true; }

        /// <summary>Fills the mesh; the stand-in never draws, so only a subclass or a test calls it.</summary>
        protected virtual void OnPopulateMesh(VertexHelper vh) { vh.Clear(); }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class VertexHelper
    {
        readonly List<UIVertex> verts = new List<UIVertex>();
        readonly List<int> indices = new List<int>();

        public void Clear() { verts.Clear(); indices.Clear(); }

        public void AddUIVertexQuad(UIVertex[] verts)
        {
            int start = this.verts.Count;
            for (int i = 0; i < 4; i++) this.verts.Add(verts[i]);
            indices.AddRange(new[] { start, start + 1, start + 2, start + 2, start + 3, start });
        }
    }
}
