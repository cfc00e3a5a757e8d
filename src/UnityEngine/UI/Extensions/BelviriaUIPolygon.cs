/*
 * Draws a UI polygon from Points as a fan of quads around the rect's local origin. Each point
 * becomes one segment, made of the previous point, the current point and the origin twice.
 * Changing the texture marks the mesh and material for rebuild; a null texture draws with the
 * white texture and the graphic's colour. With Points A, B, C the quads are (0,A), (A,B), (B,C),
 * (C,A), which cover triangle ABC when it encloses the origin.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Sprites;

namespace UnityEngine.UI.Extensions
{
	[AddComponentMenu("UI/Belviria/Primitives/UI Polygon")]
	public class BelviriaUIPolygon : MaskableGraphic
	{
		[SerializeField]
		private Texture m_Texture;
		public Texture texture
		{
            get
            {
                return m_Texture;
            }
            set
            {
                // Assigning the same texture again does nothing, avoiding a needless rebuild.
                if (m_Texture == value)
                    return;

                m_Texture = value;
                SetVerticesDirty();
                SetMaterialDirty();
            }
		}

		public override Texture mainTexture
		{
			get
			{
				return m_Texture == null ? s_WhiteTexture : m_Texture;
			}
		}
		public Vector2[] Points;

		public void SetPoints(params Vector2[] points)
		{
            Points = points;
        }

        /// <summary>
        /// Builds one quad's vertices, all tinted with the graphic's colour; callers pass four
        /// positions and four matching UVs.
        /// </summary>
        protected UIVertex[] SetVbo(Vector2[] vertices, Vector2[] uvs)
        {
            UIVertex[] vbo = new UIVertex[4];
            for (int i = 0; i < vertices.Length; i++)
            {
                var vert = UIVertex.simpleVert;
                vert.color = color;
                vert.position = vertices[i];
                vert.uv0 = uvs[i];
                vbo[i] = vert;
            }
            return vbo;
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            float anchordiffWidth;
            Vector2 pivot = this.rectTransform.pivot;
            anchordiffWidth = (0 - pivot.x) * this.rectTransform.rect.width;
            vh.Clear();
            
			Vector2 prevX = Vector2.zero;
			Vector2 prevY = Vector2.zero;

			Vector2 uv0 = new Vector2(0,0);
			Vector2 uv1 = new Vector2(0, 1);
			Vector2 uv2 = new Vector2(1, 1);
			Vector2 uv3 = new Vector2(1, 0);

			// Runs Points.Length + 1 times so the last quad joins the final point back to
			// Points[0]; Points must be non-null, and an empty array builds no quads.
			if (Points.Length == 0)
				return;
			for (int i = 0; i < Points.Length + 1; i++)
			{
				uv0 = new Vector2(0, 1);
				uv1 = new Vector2(1, 1);
				uv2 = new Vector2(1, 0);
				uv3 = new Vector2(0, 0);

				// The first segment starts from zero, because prevX begins at Vector2.zero.
				var pX = prevX;
				var pY = prevY;
				// nY stays zero, so both inner corners of each quad sit at the local origin.
				var nX = Vector2.zero;
				var nY = Vector2.zero;

				if (i != Points.Length) {
					nX = Points[i];
				}
				else {
					nX = Points[0];
				}
				prevX = nX;
				// Carries the current point over as the next quad's starting edge.
				prevY = nY;

                vh.AddUIVertexQuad(SetVbo(new Vector2[] { pX, nX, nY, pY }, new Vector2[] { uv0, uv1, uv2, uv3 }));
            }
		}
	}
}
