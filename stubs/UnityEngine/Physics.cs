// Stand-in for Unity's physics types: Collider, BoxCollider and Rigidbody hold their settings and a
// box gives its world bounds; Physics.Raycast hits the ground plane y = 0; LayerMask names layers.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 center;
        public Vector3 size;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }
    }

    public abstract class Collider : Component
    {
        public bool isTrigger;

        /// <summary>The world-space box that encloses the collider.</summary>
        public abstract Bounds bounds { get; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
                Vector3 max = -min;
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1f : 1f, (i & 2) == 0 ? -1f : 1f, (i & 4) == 0 ? -1f : 1f));
                    Vector3 w = transform.TransformPoint(corner);
                    min = new Vector3(Mathf.Min(min.x, w.x), Mathf.Min(min.y, w.y), Mathf.Min(min.z, w.z));
                    max = new Vector3(Mathf.Max(max.x, w.x), Mathf.Max(max.y, w.y), Mathf.Max(max.z, w.z));
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
    }

    public static class Physics
    {
        /// <summary>The only surface a ray can hit is the ground plane y = 0.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            if (direction.y == 0f || origin.y * direction.y > 0f)
            {
                return false;
            }
            hitInfo.point = origin - direction * (origin.y / direction.y);
            return true;
        }
    }

    public struct LayerMask
    {
        // Unity's built-in layers and the game's own. The game's numbers are not in the code except
        // Bullets: skills set layer 18 where their siblings ask for "Bullets".
        private static readonly Dictionary<string, int> s_Layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 },
            { "Scene", 8 }, { "Teammates", 9 }, { "Enemys", 10 }, { "HP", 11 }, { "Bullets", 18 }
        };

        public static int NameToLayer(string layerName)
        {
            return s_Layers.TryGetValue(layerName, out int layer) ? layer : -1;
        }
    }
}
