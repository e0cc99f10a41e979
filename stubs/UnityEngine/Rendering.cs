// Stand-in for Unity's rendering types (Shader, Material, Texture, renderers, Mesh, MeshFilter,
// Canvas, WrapMode): plain holders of what is set on them; nothing is drawn. A Texture2D holds the
// PNG or JPEG bytes it was loaded from.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode
    {
        Once = 1,
        Loop = 2
    }

    public enum RenderMode
    {
        WorldSpace = 2
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

        /// <summary>The shader of that name; one object per name.</summary>
        public static Shader Find(string name)
        {
            // Any name gives a shader here, made on first use; Unity returns null for a shader it
            // cannot find.
            if (!s_Shaders.TryGetValue(name, out Shader shader))
            {
                shader = new Shader();
                shader.name = name;
                s_Shaders[name] = shader;
            }
            return shader;
        }
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        // The encoded image (PNG or JPEG) the texture was loaded from; nothing decodes it.
        internal byte[] m_Data;

        /// <summary>
        /// Width and height are ignored, so the texture keeps no size; a Unity texture has that
        /// size until LoadImage resizes it.
        /// </summary>
        public Texture2D(int width, int height)
        {
        }

        /// <summary>Takes PNG or JPEG file bytes; anything else is refused and changes nothing.</summary>
        public bool LoadImage(byte[] data)
        {
            bool png = data != null && data.Length > 8 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G';
            bool jpeg = data != null && data.Length > 3 && data[0] == 0xFF && data[1] == 0xD8 && data[2] == 0xFF;
            if (png || jpeg)
            {
                m_Data = data;
            }
            return png || jpeg;
        }
    }

    public class Material : Object
    {
        // Colours and vectors are kept as Vector4, as Unity keeps them.
        private readonly Dictionary<string, object> m_Values;

        public Shader shader;

        public Material(Shader shader)
        {
            this.shader = shader;
            m_Values = new Dictionary<string, object>();
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            m_Values = new Dictionary<string, object>(source.m_Values);
        }

        public Color color
        {
            get
            {
                Vector4 v = m_Values.TryGetValue("_Color", out object o) ? (Vector4)o : new Vector4(1f, 1f, 1f, 1f);
                return new Color(v.x, v.y, v.z, v.w);
            }
            set { SetColor("_Color", value); }
        }

        public void SetColor(string name, Color value)
        {
            m_Values[name] = new Vector4(value.r, value.g, value.b, value.a);
        }

        public void SetVector(string name, Vector4 value)
        {
            m_Values[name] = value;
        }

        public void SetFloat(string name, float value)
        {
            m_Values[name] = value;
        }

        public void SetTexture(string name, Texture value)
        {
            m_Values[name] = value;
        }

        public Texture GetTexture(string name)
        {
            return m_Values.TryGetValue(name, out object o) ? o as Texture : null;
        }
    }

    public class Renderer : Component
    {
        public Material[] materials = new Material[0];
        public int sortingOrder;

        public Material material
        {
            get { return materials.Length > 0 ? materials[0] : null; }
            set { materials = new[] { value }; }
        }

        /// <summary>
        /// The getters share the same objects here; in Unity, material and materials give the
        /// renderer its own copies on first read, while sharedMaterial returns the shared asset.
        /// </summary>
        public Material sharedMaterial
        {
            get { return material; }
            set { material = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        public bool useWorldSpace = true;
        public float startWidth = 1f;
        public float endWidth = 1f;
        [SerializeField] private Vector3[] m_Positions = new Vector3[0];

        public void SetVertexCount(int count)
        {
            System.Array.Resize(ref m_Positions, count);
        }

        public void SetWidth(float start, float end)
        {
            startWidth = start;
            endWidth = end;
        }

        public void SetPosition(int index, Vector3 position)
        {
            m_Positions[index] = position;
        }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Vector2[] uv = new Vector2[0];
        public Vector3[] normals = new Vector3[0];
        public Color32[] colors32 = new Color32[0];
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public int sortingOrder;
        public Camera worldCamera;
    }
}
