// Stand-in for Unity UI's mesh effects: BaseMeshEffect and Shadow, whose subclasses rewrite a
// graphic's vertices in ModifyMesh (the host calls it where Unity would rebuild the mesh).
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public abstract class BaseMeshEffect : MonoBehaviour
    {
        public bool IsActive()
        {
            return isActiveAndEnabled;
        }

        public abstract void ModifyMesh(VertexHelper vh);
    }

    public abstract class Shadow : BaseMeshEffect
    {
        public Color effectColor = new Color(0f, 0f, 0f, 0.5f);
        public Vector2 effectDistance = new Vector2(1f, -1f);
        /// <summary>Multiplies the shadow's alpha by each vertex's own alpha.</summary>
        public bool useGraphicAlpha = true;

        /// <summary>
        /// Appends a copy of each vertex in [start, end), then moves the originals by (x, y) and gives
        /// them the shadow colour: the shadow is drawn first, the copies on top of it.
        /// </summary>
        protected void ApplyShadowZeroAlloc(List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
        {
            for (int i = start; i < end; i++)
            {
                UIVertex v = verts[i];
                verts.Add(v);
                v.position.x += x;
                v.position.y += y;
                Color32 c = color;
                if (useGraphicAlpha)
                {
                    c.a = (byte)(c.a * v.color.a / 255);
                }
                v.color = c;
                verts[i] = v;
            }
        }
    }
}
