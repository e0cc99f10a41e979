/*
 * Builds a flat ground marker for a skill range on this object's MeshFilter and MeshRenderer when
 * the component starts. Start first gives the renderer a new material made from the
 * Custom/SkillRangeDecal shader, a texture and _color. It then either spawns a circle prefab as a
 * child or generates a sector or rectangle mesh from the serialized fields. Sectors under 360
 * degrees become a triangle fan around the local origin. Full circles and single mode instantiate
 * a Resources prefab scaled by _distance/5 with its own material, and after drawing a sector or
 * rectangle Start turns or shifts the object to centre the shape.
 */
using UnityEngine;

public class DrawRange : MonoBehaviour
{
    public enum EAreaType
    {
        eNone = 0,
        eAreaType_Sector = 1,
        eAreaType_Rectangle = 2,
    }

    /// <summary>
    /// Degrees between neighbouring fan vertices; sectorNot360Draw makes about angle/2 steps, so
    /// the fan spans roughly _angle.
    /// </summary>
    private readonly float ARC_ANGLE_STEP = 2;

    [SerializeField]
    public EAreaType _areaType = EAreaType.eNone;
    [SerializeField]
    public Vector2 _rectangleArea = new Vector2(10, 20);
    [SerializeField, Range(0, 120)]
    public int _angle = 60;
    [SerializeField, Range(0, 20)]
    public float _distance = 10;

    public Color _color = Color.white;

    /// <summary>
    /// Resources path of a texture that replaces every default texture below when not empty.
    /// </summary>
    public string _texturePath = "";

    /// <summary>
    /// 是否单个区域
    /// </summary>
    [HideInInspector]
    public bool _bSingle = false;

    void Start ()
    {
        // Runs before the drawing calls so this renderer already has its material; the circle
        // prefabs get a separate one.
        setMaterial();
        if (_bSingle)
        {
            singleArea();
        }
        else
        {
            switch (_areaType)
            {
                case EAreaType.eAreaType_Sector:
                    sectorCommonDraw();
                    // The fan starts near local forward and turns clockwise seen from above, so
                    // turning back by half the angle centres it; for 60 degrees the span 2..60
                    // becomes -28..30.
                    transform.Rotate(new Vector3(0,-_angle/2f, 0));
                    break;
                case EAreaType.eAreaType_Rectangle:
                    RectangleDraw();
                    // The rectangle is built from x = 0 to width, so shifting left by half the
                    // width in local space centres it on the object.
                    transform.Translate(-_rectangleArea.x/2, 0, 0);
                    break;
            }
        }
    }

    /// <summary>
    /// 不规则扇形
    /// </summary>
    private void sectorNot360Draw()
    {
        float distance = _distance;
        int angle = _angle;
        Vector3 relativePos = new Vector3(0, 0, 1) * distance;
        // One fan segment per ARC_ANGLE_STEP degrees, rounded up to an even count: 60 gives 30,
        // while 50 gives 25 then 26, so that fan reaches 52 degrees.
        int arc = angle / 2;
        if (arc % 2 != 0)
        {
            arc++;
        }
        int vertNum = arc + 1;
        Vector3[] vertices = new Vector3[vertNum];
        int[] triangles = new int[arc * 3];
        Vector2[] uvs = new Vector2[vertNum];
        vertices[0] = new Vector3(0, 0, 0);
        // Vertex i sits at 2*i degrees around +Y from forward; vertex 0 is the centre shared by
        // every triangle.
        for (int i = 1; i < vertNum; ++i)
        {
            var rotation = Quaternion.AngleAxis(ARC_ANGLE_STEP * i, new Vector3(0, 1, 0));
            vertices[i] = rotation * relativePos;
        }
        // Writes triangles (0, i, i+1) for i = 1 to arc-1, wound clockwise seen from +Y so they
        // face up.
        for (int i = 1; i < arc; ++i)
        {
            triangles[i * 3 - 3] = 0;
            triangles[i * 3 - 2] = i;
            triangles[i * 3 - 1] = i + 1;
        }
        // Maps the sector onto a quarter circle of texture space: each step is 180/_angle degrees,
        // which is 3 for the default 60.
        var sectorAngle = ARC_ANGLE_STEP * 90 / _angle;
        uvs[0] = new Vector2(0, 0);
        uvs[1] = new Vector2(0, 1);
        uvs[vertNum - 1] = new Vector2(1, 0);
        // Vertex i gets the sine and cosine of (i-1) steps, so the UVs start at (0,1) and turn
        // toward (1,0).
        for (int i = 2; i <= arc; ++i)
        {
            var x = Mathf.Sin((i - 1) * sectorAngle * Mathf.Deg2Rad);
            var y = Mathf.Cos((i - 1) * sectorAngle * Mathf.Deg2Rad);
            uvs[i] = new Vector2(x, y);
        }
        var mesh = new Mesh();
        mesh.vertices = vertices;
        mesh.triangles = triangles;
        mesh.uv = uvs;
        GetComponent<MeshFilter>().mesh = mesh;
    }

    public void sectorCommonDraw()
    {
        // 360 or more uses a prefab circle instead of a fan; the Inspector slider stops at 120, so
        // this branch needs _angle set from code.
        if (_angle >= 360)
        {
            {
                Object obj = Resources.Load("SkillRangeAreaDraw/CircleArea");
                if (obj != null)
                {
                    GameObject info = Instantiate(obj) as GameObject;
                    if (info != null)
                    {
                        info.transform.parent = transform;
                        info.transform.localPosition = new Vector3(0, 0, 0);
                        // The prefab is sized by _distance/5, so the default 10 gives a local
                        // scale of (2, 1, 2).
                        float scale = _distance / 5;
                        info.transform.localScale = new Vector3(scale, 1.0f, scale);

                        Material mat = new Material(Shader.Find("Custom/SkillRangeDecal"));
                        mat.SetColor("_Color", _color);
                        info.GetComponent<MeshRenderer>().sharedMaterial = mat;

                        // A custom texture path replaces the default circle texture, and the
                        // return skips the default block below.
                        if (_texturePath != "")
                        {
                            Texture tex = Resources.Load<Texture>(_texturePath);
                            mat.SetTexture("_MainTex", tex);
                            return;
                        }

                        {
                            Texture tex = Resources.Load<Texture>("SkillRangeAreaDraw/Materials/Circle");
                            mat.SetTexture("_MainTex", tex);
                        }
                    }
                }
            }
            return;
        }
        sectorNot360Draw();
    }

    public void RectangleDraw()
    {

        // The object's local y becomes each vertex's y, so the mesh plane sits that far above the
        // object's pivot.
        float height = transform.localPosition.y;
        float width = _rectangleArea.x;
        float length = _rectangleArea.y;
        // Depth of the far strip: vertices 2 and 5 sit this far before the far edge, and their v
        // of 0.5 gives the top half of the texture to that strip; with the default 10 x 20, 18.5
        // units take v 0..0.5 and the last 1.5 take 0.5..1.
        float hexShortEdge = 1.5f;

        Vector3[] vertices = new Vector3[6];
        vertices[0] = new Vector3(0, height, 0);
        vertices[1] = new Vector3(width, height, 0);
        vertices[2] = new Vector3(width, height, length - hexShortEdge);
        vertices[3] = new Vector3(width, height, length);
        vertices[4] = new Vector3(0, height, length);
        vertices[5] = new Vector3(0, height, length - hexShortEdge);
        // Two quads as four triangles, the near part (0,5,2),(2,1,0) and the far strip
        // (5,4,3),(3,2,5), each wound clockwise seen from +Y.
        int[] trianges = new int[]
        {
                0,5,2 ,2,1,0,5,4,3 ,3,2,5
        };
        Vector3[] normals = new Vector3[6];
        normals[0] = new Vector3(0, 0, -1);
        normals[1] = new Vector3(0, 0, -1);
        normals[2] = new Vector3(0, 0, -1);
        normals[3] = new Vector3(0, 0, -1);
        normals[4] = new Vector3(0, 0, -1);
        normals[5] = new Vector3(0, 0, -1);

        Vector2[] uvs = new Vector2[6];
        uvs[0] = new Vector2(0, 0);
        uvs[1] = new Vector2(1, 0);
        uvs[2] = new Vector2(1, 0.5f);
        uvs[3] = new Vector2(1, 1);
        uvs[4] = new Vector2(0, 1);
        uvs[5] = new Vector2(0, 0.5f);

        Color32[] c = new Color32[6];
        c[0] = new Color32(0, 0, 0, 255);
        c[1] = new Color32(0, 0, 0, 255);
        c[2] = new Color32(0, 0, 0, 255);
        c[3] = new Color32(0, 0, 0, 255);
        c[4] = new Color32(0, 0, 0, 255);
        c[5] = new Color32(0, 0, 0, 255);

        Mesh mesh = new Mesh();
        // DontSave keeps this runtime mesh out of saved scenes.
        mesh.hideFlags = HideFlags.DontSave;
        mesh.vertices = vertices;
        mesh.triangles = trianges;
        mesh.colors32 = c;
        mesh.uv = uvs;
        mesh.normals = normals;
        GetComponent<MeshFilter>().mesh = mesh;

    }

    public void singleArea()
    {
        // Same steps as the 360 branch of sectorCommonDraw, but with the single-area prefab and
        // default texture.
        Object obj = Resources.Load("SkillRangeAreaDraw/CircleAreaSingle");
        if (obj != null)
        {
            GameObject info = Instantiate(obj) as GameObject;
            if (info != null)
            {
                info.transform.parent = transform;
                info.transform.localPosition = new Vector3(0, 0, 0);
                float scale = _distance / 5;
                info.transform.localScale = new Vector3(scale, 1.0f, scale);

                Material mat = new Material(Shader.Find("Custom/SkillRangeDecal"));
                mat.SetColor("_Color", _color);
                info.GetComponent<MeshRenderer>().sharedMaterial = mat;

                if (_texturePath != "")
                {
                    Texture tex = Resources.Load<Texture>(_texturePath);
                    mat.SetTexture("_MainTex", tex);
                    return;
                }

                {
                    Texture tex = Resources.Load<Texture>("SkillRangeAreaDraw/Materials/CircleSingle");
                    mat.SetTexture("_MainTex", tex);
                }

            }
        }
    }

    void setMaterial()
    {
        string path = "";
        // Rectangles default to RangeArea; sectors, eNone and single mode all default to Sector.
        if(_areaType == EAreaType.eAreaType_Rectangle)
        {
            path = "SkillRangeAreaDraw/Materials/RangeArea";
        }
        else
        {
            path = "SkillRangeAreaDraw/Materials/Sector";
        }
        if (_texturePath != "")
        {
            path = _texturePath;
        }
        Texture tex = Resources.Load<Texture>(path);
        // A new material instance per component, so each marker's colour and texture are set on
        // its own.
        Material mat = new Material(Shader.Find("Custom/SkillRangeDecal"));
        mat.SetTexture("_MainTex", tex);
        mat.SetColor("_Color", _color);
        GetComponent<MeshRenderer>().sharedMaterial = mat;
    }
}
