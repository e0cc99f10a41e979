// Stand-in for Unity's physics types: Collider, BoxCollider, SphereCollider and Rigidbody hold their
// settings and give their world bounds; overlapping colliders get OnTriggerEnter/OnTriggerStay/
// OnTriggerExit (TriggerContacts, run by the engine loop after FixedUpdate); Physics.Raycast hits the
// ground plane y = 0; LayerMask names layers.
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

    /// <summary>
    /// A sphere of Unity's default radius 0.5 at its object's position, scaled by the largest axis of
    /// the object's world scale; its bounds are the cube around it.
    /// </summary>
    public class SphereCollider : Collider
    {
        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float radius = 0.5f * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
                return new Bounds(transform.position, Vector3.one * (radius * 2f));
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

    /// <summary>
    /// Trigger contacts, checked after each FixedUpdate: two colliders of different objects that
    /// overlap (boxes by world bounds, a sphere by distance) touch when either has a Rigidbody on its
    /// object or a parent (as Unity needs for any contact). isTrigger is not asked for, since a
    /// plain-text prefab cannot set it. A pair that starts touching sends OnTriggerEnter(other) to the
    /// MonoBehaviours of both objects, one still touching OnTriggerStay(other), one that stops touching
    /// OnTriggerExit(other); a pair whose object is gone is dropped silently.
    /// </summary>
    internal static class TriggerContacts
    {
        private static HashSet<(Collider, Collider)> s_Touching = new HashSet<(Collider, Collider)>();

        internal static void Step()
        {
            List<Collider> colliders = new List<Collider>();
            foreach (GameObject root in EngineLoop.s_Roots.ToArray())
            {
                foreach (GameObject go in EngineLoop.ActiveSubtree(root))
                {
                    colliders.AddRange(go.GetComponents<Collider>());
                }
            }
            HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i];
                    Collider b = colliders[j];
                    if (a.gameObject != b.gameObject && (HasBody(a) || HasBody(b)) && Overlap(a, b))
                    {
                        touching.Add(s_Touching.Contains((b, a)) ? (b, a) : (a, b));
                    }
                }
            }
            foreach ((Collider a, Collider b) in s_Touching)
            {
                if (!touching.Contains((a, b)) && colliders.Contains(a) && colliders.Contains(b))
                {
                    Send(a, b, "OnTriggerExit");
                }
            }
            HashSet<(Collider, Collider)> before = s_Touching;
            s_Touching = touching;
            foreach ((Collider a, Collider b) in touching)
            {
                if (!before.Contains((a, b)))
                {
                    Send(a, b, "OnTriggerEnter");
                }
                else
                {
                    Send(a, b, "OnTriggerStay");
                }
            }
        }

        private static bool HasBody(Collider c)
        {
            return c.GetComponentInParent<Rigidbody>() != null;
        }

        private static bool Overlap(Collider a, Collider b)
        {
            if (b is SphereCollider && !(a is SphereCollider))
            {
                return Overlap(b, a);
            }
            Bounds ba = a.bounds;
            Bounds bb = b.bounds;
            Vector3 d = ba.center - bb.center;
            Vector3 reach = (ba.size + bb.size) * 0.5f;
            if (a is SphereCollider)
            {
                // The gap from a's centre to box b's nearest point must be below a's radius; to
                // sphere b's centre, below both radii together.
                Vector3 half = b is SphereCollider ? Vector3.zero : bb.size * 0.5f;
                Vector3 gap = new Vector3(Mathf.Max(0f, Mathf.Abs(d.x) - half.x), Mathf.Max(0f, Mathf.Abs(d.y) - half.y), Mathf.Max(0f, Mathf.Abs(d.z) - half.z));
                return gap.magnitude < (b is SphereCollider ? reach.x : ba.size.x * 0.5f);
            }
            return Mathf.Abs(d.x) < reach.x && Mathf.Abs(d.y) < reach.y && Mathf.Abs(d.z) < reach.z;
        }

        private static void Send(Collider a, Collider b, string message)
        {
            foreach (MonoBehaviour mb in a.GetComponents<MonoBehaviour>())
            {
                mb.SendMessageInternal(message, b);
            }
            foreach (MonoBehaviour mb in b.GetComponents<MonoBehaviour>())
            {
                mb.SendMessageInternal(message, a);
            }
        }
    }
}
